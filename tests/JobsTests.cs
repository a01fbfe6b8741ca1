using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 20-22: the jobs of a day, a job's details, a job's documents (tab "Aufträge").
    public class JobsTests
    {
        // The app's German date text of a day (today + offset).
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("dddd, dd. MMM yyyy", new CultureInfo("de-DE"));

        static XElement Job(AppSession s, string id) => s.Store.Seed.Elements("job").First(j => (string)j.Attribute("id") == id);

        // Captures what the app hands to the Launcher/Browser stand-ins ("open: ...") during an action.
        internal static string Opened(Action action)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { action(); } finally { Console.SetOut(old); }
            return sw.ToString().Trim();
        }

        // Job 20: the date controls page through the days; a day without jobs shows the empty label.
        [Fact]
        public void JobsOfADay()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            Assert.Contains(Day(0), p.Screen());
            Assert.Contains("GridJobs: 3 rows", p.Screen());
            Assert.Contains("1: A-1001 Wartung Förderanlage | Muster Maschinenbau GmbH Werk Nord", p.Screen());

            p.Tap("cmdNextDay");
            Assert.Contains(Day(1), p.Screen());
            Assert.Contains("1: A-1003 Sortierprüfung Gehäuse", p.Screen()); // planned tomorrow: first group

            p.Tap("btnDate");
            p.Tap("Zu Heute gehen");
            Assert.Contains(Day(0), p.Screen());

            foreach (var part in s.Store.Seed.Descendants("part").ToList()) part.Remove();
            p.Tap("cmdPreviousDay");
            Assert.Contains(Day(-1), p.Screen());
            Assert.True(p.Get<Xamarin.Forms.Label>("LabelNoJobs").IsVisible);
            Assert.DoesNotContain("GridJobs", p.Screen());
        }

        // Job 21: a row's "Details" shows the job with addresses, instructions and parts; the
        // address buttons open the contacts.
        [Fact]
        public void JobDetails()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            p.Tap("GridJobs.1.Details");

            var screen = p.Screen();
            Assert.IsType<PageJobInfo>(p.CurrentPage);
            Assert.Contains("LabelJobNumber: A-1001 - Wartung Förderanlage (Muster Maschinenbau GmbH)", screen);
            Assert.Contains("LabelLocation: Werk Nord / Nordring 5 / 70469 Stuttgart", screen);
            Assert.Contains("1: PA-1 Prüfanweisung | Teile auf Kratzer, Dellen und Maßhaltigkeit prüfen. | [Dateien]", screen);
            Assert.Contains("2: PN-200 | Antriebswelle | [Dateien]", screen);

            p.Tap("ButtonClient");
            Assert.Equal("Muster Maschinenbau GmbH", p.Get<Xamarin.Forms.Label>("lblContactName").Text);
            p.Back();
            p.Tap("ButtonLocation");
            Assert.Equal("Werk Nord", p.Get<Xamarin.Forms.Label>("lblContactName").Text);

            // a contact the server no longer lists opens nothing; a refused request shows the alert
            p.Back();
            s.Store.Seed.Elements("contact").First(c => (string)c.Attribute("id") == "1002").Remove();
            p.Tap("ButtonLocation");
            Assert.IsType<PageJobInfo>(p.CurrentPage);
            SessionTests.EndServerSession(s);
            p.Tap("ButtonClient");
            Assert.Contains("Ihre Sitzung ist abgelaufen", p.Alert);
        }

        // Job 22: an instruction's "Dateien" lists its files; tapping one downloads it into the
        // app's data folder and opens it.
        [Fact]
        public void JobDocuments()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            p.Tap("GridJobs.1.Details");
            p.Tap("GridCheckinstructions.1.Dateien");

            Assert.IsType<PageFileBrowser>(p.CurrentPage);
            Assert.Contains("GridFiles: 2 rows", p.Screen());
            Assert.Contains("1: pruefanweisung_pa1.txt", p.Screen());

            var path = Path.Combine(s.DataDir, "pruefanweisung_pa1.txt");
            Assert.Equal("open: " + path, Opened(() => p.TapRow("GridFiles", 1)));
            Assert.StartsWith("Prüfanweisung PA-1\n1. Teile auf Kratzer prüfen", File.ReadAllText(path));

            // a file gone on the server meanwhile: alert, nothing opened
            s.Store.Seed.Elements("file").First(f => (string)f.Attribute("guid") == "f-2").Remove();
            Assert.Equal("", Opened(() => p.TapRow("GridFiles", 2)));
            Assert.StartsWith("Fehler", p.Alert);
            p.Answer("OK");

            // without network the download fails: alert, nothing opened, no crash
            p.Network(false);
            Assert.Equal("", Opened(() => p.TapRow("GridFiles", 2)));
            Assert.StartsWith("Fehler", p.Alert);
        }

        // The popup's "Details anzeigen" (shifts on) for a job the server no longer has: alert.
        [Fact]
        public void JobGoneShowsAlert()
        {
            using var s = AppSession.Start(login: false);
            s.Store.Seed.Elements("config").First(c => (string)c.Attribute("key") == "cydara.dispotime.useshifts").SetAttributeValue("value", "1");
            s.Login();
            var p = s.Phone;
            p.Tab("Aufträge");
            p.TapRow("GridJobs", 1);
            Job(s, "4711").Remove();

            p.Tap("Details anzeigen");

            Assert.StartsWith("Auftrag nicht verfügbar", p.Alert);
            Assert.IsType<PageJobs>(p.CurrentPage);
        }

        // A job without instructions and parts shows the two "none" labels instead of the grids.
        [Fact]
        public void JobWithoutInstructionsOrPartsShowsNoneLabels()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            Job(s, "4711").Elements().Where(e => e.Name == "checkinstruction" || e.Name == "part").Remove();

            p.Tap("GridJobs.1.Details");

            var screen = p.Screen();
            Assert.Contains("Für diesen Auftrag sind keine Arbeits-/Prüfanweisungen vorhanden", screen);
            Assert.Contains("Für diesen Auftrag sind keine Werkteile vorhanden", screen);
            Assert.DoesNotContain("GridCheckinstructions", screen);
            Assert.DoesNotContain("GridParts", screen);
        }

        // "Datei herunterladen" from the popup writes the very bytes the server holds.
        [Fact]
        public void DownloadedFileHoldsTheServersBytes()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            p.Tap("GridJobs.1.Details");
            p.Tap("GridCheckinstructions.1.Dateien");
            p.LongPressRow("GridFiles", 2);

            var opened = Opened(() => p.Tap("Datei herunterladen"));

            var path = Path.Combine(s.DataDir, "checkliste_pa1.txt");
            Assert.Equal("open: " + path, opened);
            Assert.Equal(Encoding.UTF8.GetBytes("Checkliste: Lehre, Lupe, Prüfprotokoll\n"), File.ReadAllBytes(path));
        }

        // A part record's file button asks for an instruction first, then lists that instruction's files.
        [Fact]
        public void PartRecordFilesNeedAnInstruction()
        {
            using var s = AppSession.Start();
            var p = s.Phone;
            p.Tab("Aufträge");
            p.TapRow("GridJobs", 1);
            p.Tap("Neue Erfassung");

            p.Tap("ButtonBrowseFiles4Checkinstruction");
            Assert.StartsWith("Keine Arbeits-/Prüfanweisung ausgewählt", p.Alert);
            p.Answer("OK");

            p.Pick("cmbCheckinstruction", "1");
            p.Tap("ButtonBrowseFiles4Checkinstruction");
            Assert.IsType<PageFileBrowser>(p.CurrentPage);
            Assert.Contains("1: arbeitsanweisung_aa1.txt", p.Screen());
        }
    }
}
