/*
 * Drives the app through AppSession against the stub server's store, then asserts on the text that
 * Screen() renders. Most tests start from the shared seed, and some start from a changed copy
 * built by Seed. Time entries are posted straight to the store with the logged-in session's token,
 * and Reload then makes the Start tab fetch them. Expected dates and weekdays are computed from
 * today, so the seed's relative days line up with the assertions.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 5-7: today's overview, an activity item, an assignment's details.
    public class DashboardTests
    {
        /// <summary>
        /// Set once, when the class is first used, in the dd.MM.yyyy form the overview labels show.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd.MM.yyyy");

        /// <summary>
        /// DayOfWeek counts from Sunday = 0, so the list starts with "So"; a Wednesday (3) gives
        /// "Mi", the two-letter German form the app puts before the date.
        /// </summary>
        static string Day(DateTime d) => "So Mo Di Mi Do Fr Sa".Split(' ')[(int)d.DayOfWeek];

        /// <summary>
        /// The returned string goes to AppSession.Start(seed:), so that session starts from the
        /// changed seed instead of the shared one.
        /// </summary>
        static string Seed(Action<XElement> change) => AppSession.SeedCopy(change);

        // A time entry of today for the logged-in user, stored on the server as the app stores it.
        static void Entry(AppSession s, int job, string group, string key, string begin, string end = "")
        {
            // The token exists only after login, so Entry must follow a Start that logs in (the
            // default).
            var token = s.Phone.App.Properties["token"];
            // An empty end tag stores an entry with no end; RunningEntriesShowWhatIsRunning relies
            // on such entries being shown as running.
            var reply = s.Store.Handle(
                $"<request><request_type>SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS</request_type><token>{token}</token><request_xml><reportpersondetail>"
                + $"<guid></guid><jobid>{job}</jobid><persongroupguid>{group}</persongroupguid><date>{DateTime.Today:yyyy-MM-dd}</date>"
                + $"<employee_begin>{begin}</employee_begin><employee_end>{end}</employee_end><detailtype>{key}</detailtype></reportpersondetail></request_xml></request>");
            // Checking the 200 code here makes a refused entry fail at this point rather than
            // later as a puzzling totals mismatch.
            Assert.Contains("<response_code>200<", System.Text.Encoding.UTF8.GetString(reply.body));
        }

        // The Start tab loads again when it is selected again.
        static string Reload(AppSession s)
        {
            // Leaving for Profil first is needed; selecting Start while it is already shown would
            // not reload it.
            s.Phone.Tab("Profil");
            s.Phone.Tab("Start");
            return s.Phone.Screen();
        }

        // Job 5: today's assignments, the time totals, nothing running, the important items.
        [Fact]
        public void OverviewShowsTodaysAssignmentsTimesAndImportantItems()
        {
            using var s = AppSession.Start();
            var screen = s.Phone.Screen();
            Assert.Contains("grid GridSchedule: 2 rows", screen);
            Assert.Contains("1: 07:30 11:30 | A-1001 - Wartung Förderanlage", screen);
            Assert.Contains("2: 13:00 16:00 | A-1002 - Inspektion Pumpstation", screen);
            Assert.Contains("LabelInfoDispoTime: Aktuell läuft keine Leistungserfassung.", screen);
            Assert.Contains("LabelWorkInfo: 00:00 h", screen);
            Assert.Contains("LabelPresenceInfo: 00:00 h", screen);
            Assert.Contains("lblTitleActivities: Wichtige Elemente", screen);
            // Two spaces separate the date from the time in the item text.
            Assert.Contains(Today + "  08:00 Notiz | Sicherheitsunterweisung", screen);
            Assert.DoesNotContain("Schulung Prüfmittel", screen);
        }

        // Without "dispotime" in cydara.pageconfig the overview shows no time recording.
        [Fact]
        public void NoTimeRecordingWithoutDispoTimeInThePageConfig()
        {
            // Dropping "dispotime" from the value also removes the DispoTime tab, as the tab line
            // below expects.
            var seed = Seed(x => x.Elements("config").First(c => (string)c.Attribute("key") == "cydara.pageconfig").SetAttributeValue("value", "reports;calendar"));
            using var s = AppSession.Start(seed: seed);
            var screen = s.Phone.Screen();
            Assert.Contains("tabs: [Start] | Aufträge | Kalender | Profil", screen);
            Assert.DoesNotContain("LabelInfoDispoTime", screen);
            Assert.DoesNotContain("ButtonStart", screen);
        }

        // Job 6 (with an empty subject on one item).
        [Fact]
        public void ActivityRowOpensTheItem()
        {
            // A subject of a single space is handled like an empty one: row 2 later shows "Kein
            // Betreff".
            var seed = Seed(x => x.Elements("activity").First(a => (string)a.Attribute("id") == "1").SetAttributeValue("subject", " "));
            using var s = AppSession.Start(seed: seed);
            // Row 3 is the appointment dated tomorrow, so the important items include upcoming
            // entries, not only today's.
            s.Phone.TapRow("GridActivities", 3);
            var screen = s.Phone.Screen();
            Assert.Contains("== Wichtige Elemente ==", screen);
            Assert.Contains("LabelCaption: Termin", screen);
            Assert.Contains("LabelSubject: Teambesprechung", screen);
            Assert.Contains("LabelDate: " + DateTime.Today.AddDays(1).ToString("dd.MM.yyyy") + "  14:00", screen);
            Assert.Contains("LabelText: Besprechung der Wartungstermine im Besprechungsraum 2.", screen);

            // Back returns to the overview so that another row of the same list can be tapped.
            s.Phone.Back();
            s.Phone.TapRow("GridActivities", 2);
            screen = s.Phone.Screen();
            Assert.Contains("LabelSubject: Kein Betreff", screen);
            Assert.Contains("LabelText: Bitte die neue Unterweisung bis Freitag bestätigen. / Die Unterlagen liegen im Büro.", screen);
        }

        // Job 7: the assignment's overview and details tabs, and its location's address.
        [Fact]
        public void ScheduleRowOpensTheAssignment()
        {
            using var s = AppSession.Start();
            s.Phone.TapRow("GridSchedule", 1);
            var screen = s.Phone.Screen();
            Assert.Contains("tabs: [Übersicht] | Details", screen);
            // The weekday comes first, then a comma, the date and two spaces before the time; on a
            // Monday the label begins "Mo, ".
            Assert.Contains("lblScheduleDate: " + Day(DateTime.Today) + ", " + Today + "  07:30", screen);
            // The end is checked only as a label prefix plus its time, so the test does not fix
            // how the end's date is written.
            Assert.Contains("lblScheduleDateEnd: ", screen);
            Assert.Contains("11:30", screen);
            Assert.Contains("lblJobNumber: A-1001", screen);
            Assert.Contains("lblPersongroupName: Wartungsteam", screen);
            Assert.Contains("lblClient: Muster Maschinenbau GmbH / Industriestraße 12, 70565 Stuttgart", screen);
            Assert.Contains("lblLocation: Werk Nord / Nordring 5, 70469 Stuttgart", screen);
            Assert.Contains("lblCCMItemInfo: Förderanlage FA-200, Halle 3, Linie 2", screen);
            Assert.Contains("lblAppointmentInfo: Bitte beim Pförtner melden", screen);

            s.Phone.Tab("Details");
            screen = s.Phone.Screen();
            Assert.Contains("grid GridCCMItemProperties: 3 rows", screen);
            Assert.Contains("Seriennummer | FA200-0815", screen);

            s.Phone.Tab("Übersicht");
            s.Phone.Tap("ButtonLocation");
            Assert.IsType<PageContact>(s.Phone.CurrentPage);
            Assert.Contains("Werk Nord", s.Phone.Screen());
        }

        // Job 7's error paths: a contact the server no longer holds opens nothing; an ended session
        // on a contact button or on the details tab shows the expiry alert and leads to the login.
        [Fact]
        public void AssignmentWithMissingContactOrEndedSession()
        {
            using var s = AppSession.Start();
            s.Phone.TapRow("GridSchedule", 1);
            // The contact is removed from the live store after the page has opened, so only the
            // button's own request finds it missing.
            s.Store.Seed.Elements("contact").First(c => (string)c.Attribute("id") == "1000").Remove();
            s.Phone.Tap("ButtonClient");
            Assert.IsType<PageCalendarScheduleInfo>(s.Phone.CurrentPage);

            // After the session ends, any contact request gets the expiry reply; answering the
            // alert lands on PageLogin.
            SessionTests.EndServerSession(s);
            s.Phone.Tap("ButtonLocation");
            Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
            s.Phone.Answer("OK");
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);

            // A fresh login gets a new token, so the Details tab path can be tested on its own.
            s.Login();
            s.Phone.TapRow("GridSchedule", 1);
            SessionTests.EndServerSession(s);
            s.Phone.Tab("Details");
            Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
            s.Phone.Answer("OK");
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
        }

        // Running entries show what is running and turn Start into "Wechsel"; finished ones don't.
        [Fact]
        public void RunningEntriesShowWhatIsRunning()
        {
            using var s = AppSession.Start();
            var now = DateTime.Now;
            // This entry is finished (00:00 to 00:01), so nothing should show as running and no
            // Stop button should appear.
            Entry(s, 4712, "pg-3", "work_time", "00:00", "00:01");
            var screen = Reload(s);
            Assert.Contains("LabelInfoDispoTime: Aktuell läuft keine Leistungserfassung.", screen);
            Assert.Contains("ButtonPresenceStart: [Start]", screen);
            Assert.DoesNotContain("ButtonStop", screen);

            // Job 9002 with no person group counts as presence, and 4711 is a job. Both start one
            // minute ago with no end, so both run and the label names presence and the job.
            Entry(s, 9002, "", "work_time", now.AddMinutes(-1).ToString("HH:mm"));
            Entry(s, 4711, "pg-1", "work_time", now.AddMinutes(-1).ToString("HH:mm"));
            screen = Reload(s);
            Assert.Contains("LabelInfoDispoTime: Erfassung läuft auf Anwesenheit, Auftrag A-1001 - Wartung Förderanlage.", screen);
            Assert.Contains("ButtonStart: [Wechsel]", screen);
            Assert.Contains("ButtonStop: [Stop]", screen);
            Assert.Contains("ButtonPresenceStop", screen);
            Assert.DoesNotContain("ButtonPresenceStart", screen);
        }

        // Work counts travel too ("davon ... Fahrt"); presence counts work outside it as well.
        [Fact]
        public void TotalsPerKind()
        {
            using var s = AppSession.Start();
            // Worked totals: travel 00:30–01:00 gives 30 min and work 01:00–03:00 gives 120 min,
            // so work is 02:30 including 00:30 travel. The expenses entry has no times and adds
            // nothing.
            Entry(s, 4711, "pg-1", "travel_to", "00:30", "01:00");
            Entry(s, 4711, "pg-1", "work_time", "01:00", "03:00");
            Entry(s, 4711, "pg-1", "expenses", "", "");
            // Presence 00:00–02:00 is 2 h. Work from 02:00 to 03:00 lies outside it and adds 1 h,
            // giving 03:00; the travel lies inside presence and adds nothing.
            Entry(s, 9002, "", "work_time", "00:00", "02:00");
            var screen = Reload(s);
            Assert.Contains("LabelWorkInfo: 02:30 h, davon 00:30 h Fahrt", screen);
            Assert.Contains("LabelPresenceInfo: 03:00 h", screen);
        }

        // No assignment today: the "keine Einsätze" text with the next assignment.
        [Fact]
        public void NextAssignmentWhenTodayHasNone()
        {
            // Removes every schedule on day "0" (today), so the next assignment found is
            // tomorrow's at 08:00.
            var seed = Seed(x => x.Elements("schedule").Where(e => (string)e.Attribute("day") == "0").Remove());
            using var s = AppSession.Start(seed: seed);
            var screen = s.Phone.Screen();
            Assert.DoesNotContain("GridSchedule", screen);
            Assert.Contains("Es sind heute keine Einsätze für Sie geplant.", screen);
            var next = DateTime.Today.AddDays(1);
            Assert.Contains("Der nächste Einsatz ist am " + Day(next) + ", " + next.ToString("dd.MM.yyyy") + " 08:00", screen);
            Assert.Contains("bei Werk Nord", screen);
        }
    }
}
