/*
 * Tests for work-time and presence booking that drive the app through a fresh AppSession per test
 * and dispose it through `using` when the test ends. Each test taps controls by name and picks
 * seeded jobs and activities. It then checks labels, the current page, the rows that Grid reads
 * from the screen dump of the DispoTime list, and the server's entries that Entries returns. Time
 * and Insert wrap the recurring tap sequences for time pickers and the insert page, and Clock
 * turns a server timestamp into a time of day so entries can be compared without their dates.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 8-14: record work time and presence (start, switch, stop, end of day, add afterwards, wizard).
    public class TimeRecordingTests
    {
        /// <summary>
        /// Shared prefix of the info label while a recording runs; the tests append the description
        /// of what is being booked, or just "Anwesenheit." for presence alone.
        /// </summary>
        const string Running = "Erfassung läuft auf ";

        /// <summary>
        /// Reads the current Text of the label with the given name, so asserts compare the visible
        /// wording exactly.
        /// </summary>
        static string Text(AppSession s, string label) => s.Phone.Get<Xamarin.Forms.Label>(label).Text;

        /// <summary>
        /// Cuts the grid rows out of the screen dump: it skips to the line naming GridDispoTime,
        /// drops that line and the one after it, and keeps the following lines indented by six
        /// spaces. Each row is trimmed and ends in "\n", so two rows give "row1\nrow2\n" and no
        /// rows give "". Splitting on '\n' leaves a trailing empty part.
        /// </summary>
        static string Grid(AppSession s) => s.Phone.Screen().Split('\n').SkipWhile(l => !l.Contains("grid GridDispoTime")).Skip(2)
            .TakeWhile(l => l.StartsWith("      ")).Aggregate("", (a, l) => a + l.Trim() + "\n");

        /// <summary>
        /// The field is tapped first so the picker is open before SetTime; the value is parsed as a
        /// TimeSpan, so "07:00" becomes seven hours.
        /// </summary>
        static void Time(AppSession s, string field, string hhmm)
        {
            s.Phone.Tap(field);
            s.Phone.SetTime("TimePicker", TimeSpan.Parse(hhmm));
        }

        // On the open insert page: the times, then OK.
        static void Insert(AppSession s, string from, string to)
        {
            // The from time is set before the to time, and OK is tapped last so the page saves
            // with both set; the job is whatever was picked before the call.
            Time(s, "cmdTimeFrom", from);
            Time(s, "cmdTimeTo", to);
            s.Phone.Tap("ButtonOK");
        }

        // The entries of today as the server holds them, read as another device of the same user would.
        static XElement[] Entries(AppSession s) => s.ServerEntries();

        /// <summary>
        /// Only the time of day is kept, so entries are compared by clock time alone. A missing
        /// element makes Element return null and the Value access throw.
        /// </summary>
        static TimeSpan Clock(XElement e, string name) => DateTime.Parse(e.Element(name).Value).TimeOfDay;

        // ---- one test per job

        [Fact]
        public void StartWorkTime()
        {
            // Picking the job is expected to fill in its activity by itself. After the start, the
            // start button turns into "Wechsel" and the grid must hold exactly one running row.
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonStart");
            Assert.Equal("Leistungserfassung starten", Text(s, "LabelTitle"));
            s.Phone.Pick("cmbJob", "A-1002 - Stadtwerke Beispielstadt");
            Assert.Equal("Inspektion (Pumpstation P-3)", s.Phone.Get<SfComboBox>("cmbPersonGroup").Text);
            s.Phone.Tap("Starten");

            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
            Assert.Equal(Running + "Anwesenheit, Auftrag A-1002 - Inspektion Pumpstation.", Text(s, "LabelInfoDispoTime"));
            Assert.Equal("Wechsel", s.Phone.Get<SfButton>("ButtonStart").Text);
            s.Phone.Tab("DispoTime");
            Assert.Matches(@"^1: Arbeitszeit Läuft: \d\d:\d\d .*\| Stadtwerke Beispielstadt \| Inspektion - Pumpstation P-3\n$", Grid(s));
        }

        [Fact]
        public void SwitchJob()
        {
            // The first start takes the job that is already preselected, without a pick; that is
            // the Werk Nord job asserted in the first grid row below.
            using var s = AppSession.Start();
            s.Phone.Tab("DispoTime");
            s.Phone.Tap("ButtonStart");
            s.Phone.Tap("Starten");
            Assert.Equal("Wechsel", s.Phone.Get<SfButton>("ButtonStart").Text);

            // Wechsel first opens a stop page whose end time defaults to now; OK ends the old
            // entry and leads on to the start page for the new one.
            s.Phone.Tap("Wechsel");
            Assert.Equal("Bis: Jetzt (hier berühren, um stattdessen auszuwählen)", Text(s, "cmdTimeTo"));
            s.Phone.Tap("ButtonOK");
            Assert.Equal("Leistungserfassung starten", Text(s, "LabelTitle"));
            s.Phone.Pick("cmbJob", "A-1002 - Stadtwerke Beispielstadt");
            s.Phone.Tap("Starten");

            // The navigation stack is read through OnMain so that it is accessed on the UI thread;
            // the page on top must be PageMain again.
            Assert.IsType<PageMain>(s.Phone.OnMain(() => s.Phone.App.MainPage.Navigation.NavigationStack.Last()));
            var rows = Grid(s).Split('\n');
            Assert.Matches(@"^1: Arbeitszeit \d\d:\d\d - \d\d:\d\d .*\| Muster Maschinenbau GmbH \(Werk Nord\) \|", rows[0]);
            Assert.Matches(@"^2: Arbeitszeit Läuft: .*\| Stadtwerke Beispielstadt \|", rows[1]);
            s.Phone.Tab("Start");
            Assert.Equal(Running + "Anwesenheit, Auftrag A-1002 - Inspektion Pumpstation.", Text(s, "LabelInfoDispoTime"));
        }

        [Fact]
        public void StopWorkTimeAtAPickedTime()
        {
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonStart");
            s.Phone.Tap("Starten");
            // Formatted as HH:mm because the picker, the button caption and the grid row all show
            // that form.
            var end = DateTime.Now.AddMinutes(30).ToString("HH:mm");

            s.Phone.Tap("ButtonStop");
            Assert.Equal("Laufende Zeiterfassung stoppen", Text(s, "LabelTitle"));
            Time(s, "cmdTimeTo", end);
            Assert.Equal("Bis: " + end, Text(s, "cmdTimeTo"));
            s.Phone.Pick("cmbResult", "Folgende Mängel sind aufgetreten");
            s.Phone.Type("txtProblems", "Lager läuft rau");
            s.Phone.Tap("Stoppen");

            // After the work stops, presence keeps running, and the button reads "Start" again.
            Assert.Equal(Running + "Anwesenheit.", Text(s, "LabelInfoDispoTime"));
            Assert.Equal("Start", s.Phone.Get<SfButton>("ButtonStart").Text);
            s.Phone.Tab("DispoTime");
            Assert.Matches(@"^1: Arbeitszeit \d\d:\d\d - " + end + " ", Grid(s));
            // Exactly one work entry (ispresence "0") must exist; choosing the defects result is
            // stored as resultkey "notok" together with the typed description.
            var e = Entries(s).Single(x => x.Element("ispresence").Value == "0");
            Assert.Equal(("notok", "Lager läuft rau"), (e.Element("result").Element("resultkey").Value, e.Element("problems").Value));
        }

        [Fact]
        public void StartPresence()
        {
            using var s = AppSession.Start();
            // Starting presence hides its start button and shows its stop button in its place.
            s.Phone.Tap("ButtonPresenceStart");

            Assert.Equal(Running + "Anwesenheit.", Text(s, "LabelInfoDispoTime"));
            Assert.False(s.Phone.Get<SfButton>("ButtonPresenceStart").IsVisible);
            Assert.True(s.Phone.Get<SfButton>("ButtonPresenceStop").IsVisible);
            s.Phone.Tab("DispoTime");
            // Switches the list to the presence view before the grid is read.
            s.Phone.Tap("Anwesenheit");
            Assert.Matches(@"^1: Arbeitszeit Läuft: \d\d:\d\d .*\| Keine Tätigkeitsangabe angegeben\n$", Grid(s));
            Assert.Equal("9002", Entries(s).Single().Element("jobid").Value);
        }

        [Fact]
        public void EndPresence()
        {
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonPresenceStart");
            // With no work running, stopping presence ends the entry at once. Compare
            // EndOfDayWithWorkRunningStopsBoth, where the stop opens an edit page.
            s.Phone.Tap("ButtonPresenceStop");

            Assert.Equal("Aktuell läuft keine Leistungserfassung.", Text(s, "LabelInfoDispoTime"));
            Assert.True(s.Phone.Get<SfButton>("ButtonPresenceStart").IsVisible);
            var e = Entries(s).Single();
            // The entry stays on the server as presence and no longer runs.
            Assert.Equal(("1", "0"), (e.Element("ispresence").Value, e.Element("isrunning").Value));
        }

        [Fact]
        public void AddEntriesAfterwards()
        {
            using var s = AppSession.Start();
            s.Phone.Tab("DispoTime");
            // The entry is booked afterwards with fixed times. For 08:00 to 11:30 both the grid
            // row and the work total show 03:30 h.
            s.Phone.Tap("ButtonInsert");
            Assert.Equal("Leistungsdaten erfassen", Text(s, "LabelTitle"));
            s.Phone.Pick("cmbJob", "A-1002 - Stadtwerke Beispielstadt");
            Insert(s, "08:00", "11:30");
            Assert.Equal("1: Arbeitszeit 08:00 - 11:30 (03:30 h) | Stadtwerke Beispielstadt | Inspektion - Pumpstation P-3\n", Grid(s));
            Assert.Equal("03:30 h", Text(s, "LabelWorkInfo"));

            // The presence insert page preselects the presence job, so only the times are entered.
            s.Phone.Tap("ButtonPresenceInsert");
            Assert.Equal("ANW - Anwesenheit", s.Phone.Get<SfComboBox>("cmbJob").Text);
            Insert(s, "07:30", "12:00");
            s.Phone.Tap("Anwesenheit");
            Assert.Equal("1: Arbeitszeit 07:30 - 12:00 (04:30 h) | Keine Tätigkeitsangabe angegeben\n", Grid(s));
            Assert.Equal("04:30 h", Text(s, "LabelPresenceInfo"));
        }

        [Fact]
        public void QuickEnterADayWithABreak()
        {
            using var s = AppSession.Start();
            // The quick-entry wizard books two intervals with a break. Here they are 07:00 to
            // 12:00 (5:00 h) and 12:30 to 16:00 (3:30 h), giving the 08:30 h work total checked
            // below.
            s.Phone.Tap("ButtonInsertWizardWorktime");
            Assert.Equal("Leistungsdaten-Schnellerfassung", Text(s, "LabelTitle"));
            s.Phone.Pick("cmbJob", "A-1001 - Werk Nord");
            s.Phone.Pick("cmbPersonGroup", "Elektrik (Schaltschrank S-12)");
            Time(s, "cmdTimeFrom", "07:00");
            Time(s, "cmdTimeTo", "12:00");
            Time(s, "cmdTimeFrom2", "12:30");
            Time(s, "cmdTimeTo2", "16:00");
            Assert.Equal("Von:  12:30", Text(s, "cmdTimeFrom2"));
            s.Phone.Tap("ButtonOK");

            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
            Assert.Equal("08:30 h", Text(s, "LabelWorkInfo"));
            s.Phone.Tab("DispoTime");
            Assert.Equal("1: Arbeitszeit 07:00 - 12:00 (05:00 h) | Muster Maschinenbau GmbH (Werk Nord) | Elektrik - Schaltschrank S-12\n"
                + "2: Arbeitszeit 12:30 - 16:00 (03:30 h) | Muster Maschinenbau GmbH (Werk Nord) | Elektrik - Schaltschrank S-12\n", Grid(s));
        }

        // ---- the rules they rest on

        [Fact]
        public void StartChecks()
        {
            // The seed is copied without its job, schedule, duedate and reportpart elements, so
            // neither work nor presence can find anything to book.
            var seed = AppSession.SeedCopy(x =>
                x.Elements().Where(e => e.Name == "job" || e.Name == "schedule" || e.Name == "duedate" || e.Name == "reportpart").Remove());
            using (var s = AppSession.Start(seed: seed))
            {
                s.Phone.Tap("ButtonStart");
                Assert.StartsWith("Keine Aufträge verfügbar", s.Phone.Alert);
                s.Phone.Answer("OK");
                s.Phone.Tap("ButtonPresenceStart");
                Assert.StartsWith("Keine Anwesenheits-Kostenträger verfügbar", s.Phone.Alert);
                s.Phone.Answer("OK");
                // Both refusals leave the user on the dashboard.
                Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
            }

            using (var s = AppSession.Start())
            {
                // Another user books work on job 4711 today from 07:00 to 09:00; the start page
                // later uses this booking to preselect an activity and show a hint.
                s.CallAs("erika", "sommer", "SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS", new XElement("request_xml", new XElement("reportpersondetail",
                    new XElement("jobid", 4711), new XElement("persongroupguid", "pg-1"), new XElement("date", DateTime.Today.ToString("yyyy-MM-dd")),
                    new XElement("employee_begin", "07:00"), new XElement("employee_end", "09:00"), new XElement("detailtype", "work_time"), new XElement("staffid", 0))));
                // a second tap while the first is busy opens no second page
                var start = s.Phone.Get<SfButton>("ButtonStart");
                // Two clicks are sent back to back on the UI thread. After WaitIdle, a stack of
                // two pages means only one start page was pushed over the root.
                s.Phone.OnMain(() => { start.SendClicked(); start.SendClicked(); });
                s.Phone.WaitIdle();
                Assert.Equal(2, s.Phone.OnMain(() => s.Phone.App.MainPage.Navigation.NavigationStack.Count));
                // a colleague booked this job and activity today already
                Assert.Equal("Wartungsteam (Förderanlage FA-200)", s.Phone.Get<SfComboBox>("cmbPersonGroup").Text);
                Assert.Contains("bereits Leistungen erfasst", s.Phone.Screen());
                // Choosing an activity nobody booked today removes the hint.
                s.Phone.Pick("cmbPersonGroup", "Elektrik (Schaltschrank S-12)");
                Assert.DoesNotContain("bereits Leistungen erfasst", s.Phone.Screen());

                // Clearing the job and tapping Starten must raise the missing-job alert, and no
                // entry for staffid "42" may reach the server.
                s.Phone.Pick("cmbJob", "");
                s.Phone.Tap("Starten");
                Assert.StartsWith("Auftrag nicht angegeben", s.Phone.Alert);
                s.Phone.Answer("OK");
                Assert.DoesNotContain(Entries(s), e => e.Element("staffid").Value == "42");

                // the server refuses the check (its session ended): the app says so
                s.Phone.Pick("cmbJob", "A-1001 - Werk Nord");
                // The server session is ended between the two picks, so the check triggered by the
                // activity pick is refused.
                SessionTests.EndServerSession(s);
                s.Phone.Pick("cmbPersonGroup", "Elektrik (Schaltschrank S-12)");
                Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
            }
        }

        // An ended session on the Start tab's work or presence Start shows the expiry alert and
        // leads to the login.
        [Fact]
        public void StartWithAnEndedSessionLeadsToTheLogin()
        {
            using var s = AppSession.Start();
            // Each pass ends the server session, expects the expiry alert and the login page, and
            // logs in again so the next button starts from a live session.
            foreach (var button in new[] { "ButtonStart", "ButtonPresenceStart" })
            {
                SessionTests.EndServerSession(s);
                s.Phone.Tap(button);
                Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
                s.Phone.Answer("OK");
                Assert.IsType<PageLogin>(s.Phone.CurrentPage);
                s.Login();
            }
        }

        [Fact]
        public void SwitchEndsTheOldEntryWhereTheNewOneStarts()
        {
            // A start followed by a switch that keeps the default end time (now) and starts again.
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonStart");
            s.Phone.Tap("Starten");
            s.Phone.Tap("Wechsel");
            s.Phone.Tap("ButtonOK");
            s.Phone.Tap("Starten");

            // Work entries are ordered by begin time, so index 0 is the switched-off entry and
            // index 1 the running one.
            var work = Entries(s).Where(e => e.Element("ispresence").Value == "0").OrderBy(e => Clock(e, "employee_begin")).ToArray();
            Assert.Equal(2, work.Length);
            Assert.Equal(("0", "1"), (work[0].Element("isrunning").Value, work[1].Element("isrunning").Value));
            // The gap is the new begin minus the old end. An end at 10:15:02 and a begin at
            // 10:15:03 give 1 second, which lies within the allowed 0 to 5 seconds.
            var gap = Clock(work[1], "employee_begin") - Clock(work[0], "employee_end");
            Assert.InRange(gap.TotalSeconds, 0, 5);
            // presence started with the first entry and goes on
            Assert.Single(Entries(s), e => e.Element("ispresence").Value == "1" && e.Element("isrunning").Value == "1");
        }

        [Fact]
        public void StopChecks()
        {
            using var s = AppSession.Start();
            s.Phone.Tab("DispoTime");
            s.Phone.Tap("ButtonStart");
            s.Phone.Tap("Starten");

            // Choosing the defects result without a description blocks the stop. Going back and
            // confirming with "Ja" leaves the page, and the work entry is still running
            // afterwards.
            s.Phone.Tap("ButtonStop");
            s.Phone.Pick("cmbResult", "Folgende Mängel sind aufgetreten");
            s.Phone.Tap("Stoppen");
            Assert.StartsWith("Mängelbeschreibung nicht angegeben", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Phone.Back();
            s.Phone.Answer("Ja");
            Assert.Single(Entries(s), e => e.Element("ispresence").Value == "0" && e.Element("isrunning").Value == "1");

            // the entry is stopped on another device; switching the view reloads the list, not the buttons
            var e = Entries(s).Single(x => x.Element("ispresence").Value == "0");
            // The running entry is sent again with its own guid and an end of now, which ends it
            // on the server as another device would.
            s.Call("SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS", new XElement("request_xml", new XElement("reportpersondetail",
                new XElement("guid", e.Element("guid").Value), new XElement("jobid", e.Element("jobid").Value),
                new XElement("persongroupguid", e.Element("persongroupguid").Value), new XElement("date", DateTime.Today.ToString("yyyy-MM-dd")),
                new XElement("employee_begin", e.Element("employee_begin_readable").Value), new XElement("employee_end", DateTime.Now.ToString("HH:mm:ss")),
                new XElement("detailtype", "work_time"), new XElement("staffid", 0))));
            // After the reload, the stop button still asks the server. Finding nothing running, it
            // shows the alert and stays on PageDispoTime.
            s.Phone.Tap("Auftragsleistungen");
            s.Phone.Tap("ButtonStop");
            Assert.Contains("Aktuell gibt es keine laufende Zeiterfassung", s.Phone.Alert);
            s.Phone.Answer("OK");
            Assert.IsType<PageDispoTime>(s.Phone.CurrentPage);
        }

        [Fact]
        public void TotalsCountOverlappingTimeOnce()
        {
            // Two work entries and two presence entries overlap on purpose. Work 08:00 to 11:00
            // and 10:00 to 12:00 count as 08:00 to 12:00, which is 4:00 h. Presence counts 4:30 h
            // for 07:00 to 11:30, since 09:00 to 10:00 lies inside it, plus 0:30 h of work after
            // 11:30, which is 5:00 h.
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonInsert");
            Insert(s, "08:00", "11:00");
            s.Phone.Tap("ButtonInsert");
            Insert(s, "10:00", "12:00");
            s.Phone.Tap("ButtonPresenceInsert");
            Insert(s, "07:00", "11:30");
            s.Phone.Tap("ButtonPresenceInsert");
            Insert(s, "09:00", "10:00");

            // work 08:00-12:00; presence 07:00-11:30 plus the work after it (11:30-12:00)
            Assert.Equal(("04:00 h", "05:00 h"), (Text(s, "LabelWorkInfo"), Text(s, "LabelPresenceInfo")));
        }

        [Fact]
        public void EndOfDayWithWorkRunningStopsBoth()
        {
            // Presence is started first, then work.
            using var s = AppSession.Start();
            s.Phone.Tab("DispoTime");
            s.Phone.Tap("ButtonPresenceStart");
            s.Phone.Tap("ButtonStart");
            s.Phone.Tap("Starten");
            // presence ran already: starting work adds no second presence entry
            Assert.Single(Entries(s), e => e.Element("ispresence").Value == "1");

            // Stopping presence while work runs opens the edit page for the work entry. OK there
            // stops both, so afterwards nothing runs and exactly the two entries remain.
            s.Phone.Tap("ButtonPresenceStop");
            Assert.IsType<PageDispoTimeEdit>(s.Phone.CurrentPage);
            s.Phone.Tap("ButtonOK");

            Assert.IsType<PageDispoTime>(s.Phone.CurrentPage);
            Assert.True(s.Phone.Get<SfButton>("ButtonPresenceStart").IsVisible);
            Assert.False(s.Phone.Get<SfButton>("ButtonStop").IsVisible);
            Assert.All(Entries(s), e => Assert.Equal("0", e.Element("isrunning").Value));
            Assert.Equal(2, Entries(s).Length);
        }

        [Fact]
        public void WizardChecks()
        {
            // The wizard is opened from its presence button for these checks.
            using var s = AppSession.Start();
            s.Phone.Tap("ButtonPresenceInsertWizardWorktime");
            // Taps OK, takes the alert's first line trimmed, and confirms the alert so that the
            // next step starts on the wizard again.
            string Ok() { s.Phone.Tap("ButtonOK"); var a = s.Phone.Alert; s.Phone.Answer("OK"); return a.Split('\n')[0].Trim(); }

            // The checks are reached one at a time. The times are completed first, then the result
            // is set to defects and its description left out, then the activity and finally the
            // job are cleared. Each state yields its own message, and no entry may be saved.
            Assert.Equal("Arbeitszeit fehlt", Ok());
            Time(s, "cmdTimeFrom", "08:00");
            Assert.Equal("Arbeitszeit fehlt", Ok());
            Time(s, "cmdTimeTo", "12:00");
            // A second end time without a second begin is refused until the second interval is
            // removed.
            Time(s, "cmdTimeTo2", "17:00");
            s.Phone.Tap("ButtonOK");
            Assert.Contains("zweite Arbeitszeitintervall", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Phone.Tap("Zweite Arbeitszeit entfernen");
            s.Phone.Pick("cmbResult", "Folgende Mängel sind aufgetreten");
            Assert.Equal("Mängelbeschreibung nicht angegeben", Ok());
            s.Phone.Pick("cmbResult", "Keine Mängel sind aufgetreten");
            s.Phone.Pick("cmbPersonGroup", "");
            Assert.Equal("Tätigkeit nicht angegeben", Ok());
            s.Phone.Pick("cmbJob", "");
            Assert.Equal("Auftrag nicht angegeben", Ok());
            Assert.Empty(Entries(s));

            s.Phone.Pick("cmbJob", "A-1001 - Werk Nord");
            s.Phone.Tap("ButtonOK");
            // Once a job is picked, the wizard saves a single entry whose readable begin and end
            // are the entered times.
            Assert.Equal("08:00 - 12:00", Entries(s).Single().Element("employee_begin_readable").Value + " - " + Entries(s).Single().Element("employee_end_readable").Value);

            // a delete the server refuses (its session ended) is reported, not taken for done
            s.Phone.Tap("ButtonPresenceInsertWizardWorktime");
            SessionTests.EndServerSession(s);
            s.Phone.Tap("Löschen");
            s.Phone.Answer("Ja");
            Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
            Assert.IsType<PageDispoTimeEditWizard_NewWorktimeWithBreak1>(s.Phone.CurrentPage);
        }

        // Rule: a colleague picked on a job with project persons is dropped when the choice is cleared
        // or the job changes to one without it; the activities offered are then the user's own.
        [Fact]
        public void StaffChoiceIsDroppedWithoutIt()
        {
            using var s = AppSession.Start();
            // The same sequence is run on the wizard and on the plain insert page. Each pass ends
            // with Back and "Ja", so the next pass starts from the dashboard.
            foreach (var page in new[] { "ButtonInsertWizardWorktime", "ButtonInsert" })
            {
                s.Phone.Tap(page);
                // The colleague choice is set, cleared and set again on a job that offers one.
                s.Phone.Pick("cmbJob", "A-1003 - Werk Nord");
                s.Phone.Pick("cmbStaff", "Tom Schneider");
                s.Phone.Pick("cmbStaff", "");
                s.Phone.Pick("cmbStaff", "Erika Musterfrau");
                // Switching to a job without that colleague must drop the choice, so that the
                // user's own activity can then be picked.
                s.Phone.Pick("cmbJob", "A-1001 - Werk Nord");
                s.Phone.Pick("cmbPersonGroup", "Elektrik (Schaltschrank S-12)");
                s.Phone.Back();
                s.Phone.Answer("Ja");
            }
        }
    }
}
