using System;
using System.Linq;
using Syncfusion.SfSchedule.XForms;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 36-37: my absences, and a holiday request or sick note.
    public class AbsenceTests
    {
        static readonly DateTime Today = DateTime.Today;

        static string Row(DateTime d, string text) => $"{d:dd.MM.yyyy} | {d:dd.MM.yyyy} | {text} |";

        // Job 36: the absences of the shown month, moved by swiping and back with "Heute".
        [Fact]
        public void MyAbsencesShowForTheShownRange()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Fehlzeiten");
            p.SetDate("ScheduleAwaytimes", Today.AddDays(12));
            Assert.Contains(Row(Today.AddDays(12), "Urlaub (beantragt)"), p.Screen());

            p.SetDate("ScheduleAwaytimes", Today.AddDays(-18));
            Assert.Contains(Row(Today.AddDays(-18), "Urlaub"), p.Screen());

            p.Tap("Heute");
            Assert.Contains(Today, p.Get<SfSchedule>("ScheduleAwaytimes").VisibleDates);
        }

        // Job 37: a holiday request from / to with a note; back on the page it shows one row per day.
        [Fact]
        public void HolidayRequestShowsOneRowPerDay()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Fehlzeiten");
            p.Tap("Urlaub");
            Assert.Contains("LabelCaption: Urlaubsantrag einreichen", p.Screen());
            p.Tap("DateFrom");
            p.SetDate("txtReportDate", Today.AddDays(1));
            p.Tap("DateTo");
            p.SetDate("txtReportDate", Today.AddDays(3));
            p.Type("txtDescription", "Familienfeier");
            p.Tap("OK");

            Assert.IsType<PageAwaytimes>(p.CurrentPage);
            var screen = p.Screen();
            for (int i = 1; i <= 3; i++)
                Assert.Contains(Row(Today.AddDays(i), "Urlaub (beantragt): Familienfeier"), screen);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("Familienfeier")));
        }

        // Cancelling asks first: "Nein" stays on the form, "Ja" leaves it and nothing is sent.
        [Fact]
        public void CancelAsksFirstAndLeavesNothing()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Fehlzeiten");
            var before = p.Screen();
            p.Tap("Krank");
            p.Tap("Abbrechen");
            Assert.Contains("Möchten Sie die Einreichung wirklich abbrechen", p.Alert);
            p.Answer("Nein");
            Assert.IsType<PageAwayTimeRequest>(p.CurrentPage);
            p.Tap("Abbrechen");
            p.Answer("Ja");

            Assert.IsType<PageAwaytimes>(p.CurrentPage);
            Assert.Equal(before, p.Screen());
        }
    }
}
