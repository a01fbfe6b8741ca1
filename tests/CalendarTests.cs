using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syncfusion.SfSchedule.XForms;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 29-30: the calendar, and taking over an extra assignment.
    public class CalendarTests
    {
        static readonly DateTime Today = DateTime.Today;

        static string Day(DateTime d) => d.ToString("dd.MM.yyyy");

        // Job 29: the calendar shows my assignments and absences, moves between dates and views,
        // opens an assignment, and the chosen view comes back on the next start.
        [Fact]
        public void CalendarShowsMyAssignmentsAndKeepsTheView()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Kalender");
            Assert.Contains($"{Day(Today)} 07:30 | {Day(Today)} 11:30 | Werk Nord - Wartungsteam, Förderanlage FA-200 / A-1001 - Wartung Förderanlage", p.Screen());

            p.Pick("ComboView", "Monatsansicht");
            p.SetDate("Schedule", Today.AddDays(13));
            Assert.Contains($"{Day(Today.AddDays(13))} | {Day(Today.AddDays(13))} | Urlaub (beantragt)", p.Screen());

            p.Pick("ComboView", "Tagesansicht");
            p.Tap("Heute");
            Assert.Equal(new[] { Today }, p.Get<SfSchedule>("Schedule").VisibleDates);
            Assert.Contains("schedule Schedule (DayView " + Day(Today) + " - " + Day(Today) + "): 2 rows", p.Screen());

            p.TapRow("Schedule", 1);
            var info = p.Screen();
            Assert.Contains("== Einsatzinformationen ==", info);
            Assert.Contains(Day(Today) + "  07:30", info);
            p.Back();

            s.Restart();
            s.Phone.Tab("Kalender");
            Assert.Contains("combo ComboView: Tagesansicht", s.Phone.Screen());
        }

        // Job 30: an open due date is booked for chosen times and the calendar shows it as a request.
        [Fact]
        public void TakeOverAnExtraAssignment()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Kalender");
            p.Tap("ButtonDueDates");
            p.TapRow("GridSchedule", 1);
            Assert.Contains("LabelInfo: A-1001 - Muster Maschinenbau GmbH - Förderanlage FA-200", p.Screen());
            p.Tap("cmdTimeFrom");
            p.SetTime("TimePicker", new TimeSpan(9, 0, 0));
            p.Tap("cmdTimeTo");
            p.SetTime("TimePicker", new TimeSpan(11, 30, 0));
            p.Tap("OK");

            Assert.IsType<PageCalendar>(p.CurrentPage);
            p.Pick("ComboView", "Tagesansicht");
            p.SetDate("Schedule", Today.AddDays(2));
            Assert.Contains($"{Day(Today.AddDays(2))} 09:00 | {Day(Today.AddDays(2))} 11:30 | A-1001 - Förderanlage FA-200 / Muster Maschinenbau GmbH", p.Screen());

            // The request in the calendar opens its booking again; new times replace the old ones.
            p.TapRow("Schedule", 1);
            Assert.Contains("LabelInfo: A-1001 - Muster Maschinenbau GmbH - Förderanlage FA-200", p.Screen());
            p.Tap("cmdTimeFrom");
            p.SetTime("TimePicker", new TimeSpan(10, 0, 0));
            p.Tap("cmdTimeTo");
            p.SetTime("TimePicker", new TimeSpan(12, 0, 0));
            p.Tap("OK");
            Assert.IsType<PageCalendar>(p.CurrentPage);
            Assert.Contains($"{Day(Today.AddDays(2))} 10:00 | {Day(Today.AddDays(2))} 12:00 | A-1001 - Förderanlage FA-200", p.Screen());
        }

        // Without network the booking shows the error and stays open.
        [Fact]
        public void BookingWithoutNetworkShowsTheError()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Kalender");
            p.Tap("ButtonDueDates");
            p.TapRow("GridSchedule", 1);
            p.Network(false);
            p.Tap("OK");
            Assert.StartsWith("Fehler", p.Alert);
            p.Answer("OK");
            Assert.IsType<PageCalendarScheduleCheckInDueDate>(p.CurrentPage);
        }

        // A booked due date is no longer offered; the button counts what is left (1 in the singular).
        [Fact]
        public void BookedDueDateIsNoLongerOffered()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Kalender");
            Assert.Equal("Es sind 3 weitere Einsätze verfügbar!", p.Get<Syncfusion.XForms.Buttons.SfButton>("ButtonDueDates").Text);
            for (int i = 0; i < 2; i++)
            {
                p.Tap("ButtonDueDates");
                p.TapRow("GridSchedule", 1);
                p.Tap("OK");
            }
            Assert.Equal("Es ist 1 weiterer Einsatz verfügbar!", p.Get<Syncfusion.XForms.Buttons.SfButton>("ButtonDueDates").Text);
            p.Tap("ButtonDueDates");
            var screen = p.Screen();
            Assert.Contains("grid GridSchedule: 1 rows", screen);
            Assert.Contains("A-1003 Nachsortierung", screen);
        }

        // Month view loads the month it shows (its first visible date lies in the month before
        // unless the 1st is a Monday): an absence on the last day of a month ahead appears when swiped there.
        [Fact]
        public void MonthViewLoadsTheMonthItShows()
        {
            var first = new DateTime(Today.Year, Today.Month, 1).AddMonths(2);
            while (first.DayOfWeek == DayOfWeek.Monday) first = first.AddMonths(1);
            var month = first.AddMonths(1).AddDays(-1);
            int offset = (month - Today).Days;
            var path = AppSession.SeedCopy(seed => seed.Add(new XElement("awaytime", new XAttribute("user", 42), new XAttribute("from", offset),
                new XAttribute("to", offset), new XAttribute("category", "holiday"), new XAttribute("basetype", "realised"))));

            using var s = AppSession.Start(seed: path);
            var p = s.Phone;
            p.Tab("Kalender");
            p.Pick("ComboView", "Monatsansicht");
            p.SetDate("Schedule", month);
            Assert.Contains($"{Day(month)} | {Day(month)} | Urlaub |", p.Screen());
        }
    }
}
