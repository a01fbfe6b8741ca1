using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Xamarin.Forms;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 15-19 on the DispoTime tab: browse recorded times by day, edit and delete an entry, the
    // customer's sign-off and a signed confirmation. The seed holds max's entries on the last three days.
    public class DispoTimeTests
    {
        static readonly CultureInfo De = new CultureInfo("de-DE");
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("dddd, dd. MMM yyyy", De);

        static AppSession OnDay(int days, string seed = null)
        {
            var s = AppSession.Start(seed: seed);
            s.Phone.Tab("DispoTime");
            for (int i = 0; i > days; i--) s.Phone.Tap("cmdPreviousDay");
            return s;
        }

        static string Grid(AppSession s) => s.Phone.Screen().Split("grid GridDispoTime")[1];

        // Job 15: previous/next/today and the date picker load the day's entries, grouped per person, with the day's totals.
        [Fact]
        public void BrowseByDay()
        {
            using var s = OnDay(0);
            var p = s.Phone;
            Assert.Contains("Für diesen Tag ist keine Leistungserfassung vorhanden", p.Screen());

            p.Tap("cmdPreviousDay");
            Assert.Equal(Day(-1), p.Get<Syncfusion.XForms.Buttons.SfButton>("btnDate").Text);
            var grid = Grid(s);
            Assert.Contains("4 rows", grid);
            Assert.Matches(@"(?s)-- Max Mustermann --.*08:00 - 12:00.*13:00 - 15:30.*-- Tom Schneider --.*09:00 - 11:00", grid);
            Assert.Equal("07:00 h, davon 00:30 h Fahrt", p.Get<Label>("LabelWorkInfo").Text);
            Assert.Equal("09:00 h", p.Get<Label>("LabelPresenceInfo").Text);

            p.Tap("Anwesenheit");
            Assert.Contains("1 rows", Grid(s));
            Assert.Contains("Arbeitszeit 07:00 - 16:00 (09:00 h)", Grid(s));
            p.Tap("Auftragsleistungen");

            p.Tap("btnDate");
            p.SetDate("txtReportDate", DateTime.Today.AddDays(-2));
            Assert.Equal(Day(-2), p.Get<Syncfusion.XForms.Buttons.SfButton>("btnDate").Text);
            Assert.Contains("2 rows", Grid(s));
            Assert.Contains("11:30 - 14:00", Grid(s));

            p.Tap("cmdNextDay");
            Assert.Contains("13:00 - 15:30", Grid(s));

            p.Tap("btnDate");
            p.Tap("Zu Heute gehen");
            Assert.Equal(Day(0), p.Get<Syncfusion.XForms.Buttons.SfButton>("btnDate").Text);
            Assert.Contains("Für diesen Tag ist keine Leistungserfassung vorhanden", p.Screen());
        }

        // Job 16: a tapped row opens the editor; OK stores the new end and the grid and totals show it.
        [Fact]
        public void EditAnEntry()
        {
            using var s = OnDay(-1);
            var p = s.Phone;
            p.TapRow("GridDispoTime", 2);
            Assert.Contains("== Leistungsdaten bearbeiten ==", p.Screen());
            Assert.Equal("Förderband gewartet", p.Get<Editor>("txtDescription").Text);

            p.Tap("cmdTimeTo");
            p.SetTime("TimePicker", new TimeSpan(12, 30, 0));
            p.Type("txtDescription", "Förderband und Antrieb gewartet");
            p.Tap("ButtonOK");

            Assert.IsType<PageDispoTime>(p.CurrentPage);
            Assert.Contains("2: Arbeitszeit 08:00 - 12:30 (04:30 h)", Grid(s));
            Assert.Equal("07:30 h, davon 00:30 h Fahrt", p.Get<Label>("LabelWorkInfo").Text);
            p.LongPressRow("GridDispoTime", 2);
            p.Tap("Bearbeiten");
            Assert.Equal("Förderband und Antrieb gewartet", p.Get<Editor>("txtDescription").Text);
        }

        // Job 17: "Löschen" in the popup asks first ("Nein" keeps the row); the editor's delete does the same; the rows go.
        [Fact]
        public void DeleteAnEntry()
        {
            using var s = OnDay(-1);
            var p = s.Phone;
            p.LongPressRow("GridDispoTime", 3);
            p.Tap("Löschen");
            Assert.Contains("wirklich unwiderruflich entfernen", p.Alert);
            p.Answer("Nein");
            Assert.Contains("4 rows", Grid(s));

            p.LongPressRow("GridDispoTime", 3);
            p.Tap("Löschen");
            p.Answer("Ja");
            Assert.Contains("3 rows", Grid(s));
            Assert.DoesNotContain("13:00 - 15:30", Grid(s));
            Assert.Equal("04:30 h, davon 00:30 h Fahrt", p.Get<Label>("LabelWorkInfo").Text);

            p.TapRow("GridDispoTime", 1);
            p.Tap("Löschen");
            Assert.Contains("wirklich entfernt werden", p.Alert);
            p.Answer("Ja");
            Assert.Contains("2 rows", Grid(s));
            Assert.DoesNotContain("07:15 - 07:45", Grid(s));

            p.Tap("cmdNextDay");
            p.Tap("cmdPreviousDay");
            Assert.Contains("2 rows", Grid(s));
        }

        // Job 18: the entries of the long-pressed row's client are signed by customer and technician; then they are locked.
        [Fact]
        public void GetASignOff()
        {
            using var s = OnDay(-1);
            var p = s.Phone;
            p.LongPressRow("GridDispoTime", 2);
            p.Tap("Tätigkeitsbestätigung");
            Assert.IsType<PageDispoTimeConfirmationReport>(p.CurrentPage);
            Assert.Equal("Muster Maschinenbau GmbH (Werk Nord)", p.Get<Label>("lblHeaderClient").Text);
            var text = p.Get<Label>("ReportText").Text;
            Assert.Contains("A-1001: 08:00 bis 12:00 - 4,00h", text);
            Assert.Contains("A-1003: 09:00 bis 11:00 - 2,00h", text);
            Assert.DoesNotContain("A-1002", text);
            Assert.DoesNotContain("07:15", text);

            p.Type("txtName", "Jonas Weber");
            p.Sign("signaturePad", "Jonas Weber");
            p.Sign("signaturePadStaff", "M. Mustermann");
            p.Tap("Bestätigen");

            Assert.IsType<PageDispoTime>(p.CurrentPage);
            p.TapRow("GridDispoTime", 2);
            Assert.Contains("bereits durch einen Tätigkeitsbericht bestätigt", p.Alert);
            p.Answer("OK");
            p.LongPressRow("GridDispoTime", 2);
            p.Tap("Tätigkeitsbestätigung");
            Assert.Equal("Jonas Weber", p.Get<Editor>("txtName").Text);
            Assert.True(IsPng(p.Get<Image>("_imgSig")) && IsPng(p.Get<Image>("_imgSigStaff")));
        }

        // Job 19: a signed row opens the confirmation read-only: signer, date, both signatures, only its linked entries.
        [Fact]
        public void ViewASignedConfirmation()
        {
            using var s = OnDay(-2);
            var p = s.Phone;
            p.LongPressRow("GridDispoTime", 1);
            p.Tap("Tätigkeitsbestätigung");

            Assert.Contains("== Tätigkeitsbestätigung (schreibgeschützt) ==", p.Screen());
            Assert.Equal("Jonas Weber", p.Get<Editor>("txtName").Text);
            Assert.False(p.Get<Editor>("txtName").IsEnabled);
            Assert.Equal(DateTime.Today.AddDays(-2).AddMinutes(11 * 60 + 15).ToString("dddd, dd. MMM yy HH:mm", De), p.Get<Label>("lblHeaderDate").Text);
            var text = p.Get<Label>("ReportText").Text;
            Assert.Contains("A-1001: 09:00 bis 11:00", text);
            Assert.DoesNotContain("A-1003", text);
            Assert.True(IsPng(p.Get<Image>("_imgSig")) && IsPng(p.Get<Image>("_imgSigStaff")));
            Assert.False(p.Get<Syncfusion.XForms.Buttons.SfButton>("ButtonOK").IsVisible);

            p.Tap("Schließen");
            Assert.IsType<PageDispoTime>(p.CurrentPage);
        }

        // Rules: signed, running and info rows are refused for edit and delete; a job without access is refused for edit.
        [Fact]
        public void LockedRowsAreRefused()
        {
            using var s = OnDay(-2, SeedWith("<timeentry guid='rpd-run' user='42' job='4713' persongroup='pg-4' day='-2' from='15:00' to='' key='work_time' />"));
            var p = s.Phone;
            void Refused(Action a, string alert) { a(); Assert.Contains(alert, p.Alert); p.Answer("OK"); Assert.IsType<PageDispoTime>(p.CurrentPage); }
            void Delete(int row) { p.LongPressRow("GridDispoTime", row); p.Tap("Löschen"); }

            Refused(() => p.TapRow("GridDispoTime", 1), "kann daher nicht geändert werden");
            Refused(() => Delete(1), "kann daher nicht entfernt werden");
            Refused(() => p.TapRow("GridDispoTime", 3), "läuft gerade und kann daher nicht bearbeitet werden");
            Refused(() => Delete(3), "läuft gerade und kann daher nicht entfernt werden");
            p.Tap("Anwesenheit");
            Assert.Contains("zzgl. separat erfasste Leistung", Grid(s));
            Refused(() => p.TapRow("GridDispoTime", 1), "kann hier nicht geändert werden");
            Refused(() => Delete(1), "kann hier nicht entfernt werden");
            p.Tap("Auftragsleistungen");
            Assert.Contains("3 rows", Grid(s));

            p.Tap("cmdPreviousDay");
            Refused(() => p.TapRow("GridDispoTime", 1), "auf den Kostenträger keinen Zugruff haben");
        }

        // Rules: the day's totals count only the user's own time, merge overlaps, count travel as work, and add
        // work outside the presence to the presence total (shown as an info row).
        [Fact]
        public void DayTotals()
        {
            using var s = OnDay(-1, SeedWith("<timeentry guid='rpd-x' user='42' job='4712' persongroup='pg-3' day='-1' from='11:00' to='17:00' key='work_time' />"));
            var p = s.Phone;
            Assert.Equal("09:30 h, davon 00:30 h Fahrt", p.Get<Label>("LabelWorkInfo").Text);
            Assert.Equal("10:00 h", p.Get<Label>("LabelPresenceInfo").Text);
            p.Tap("Anwesenheit");
            Assert.Contains("zzgl. separat erfasste Leistung 1,00 h", Grid(s));
        }

        // Rule: without the technician's signature nothing is sent (the customer's alone is not enough).
        [Fact]
        public void SignOffNeedsTheTechniciansSignature()
        {
            using var s = OnDay(-1);
            var p = s.Phone;
            p.LongPressRow("GridDispoTime", 2);
            p.Tap("Tätigkeitsbestätigung");
            p.Sign("signaturePad", "Jonas Weber");
            p.Tap("Bestätigen");
            Assert.Contains("Unterschrift fehlt", p.Alert);
            p.Answer("OK");
            Assert.IsType<PageDispoTimeConfirmationReport>(p.CurrentPage);

            p.Tap("Abbrechen");
            p.TapRow("GridDispoTime", 2);
            Assert.Null(p.Alert);
            Assert.Contains("== Leistungsdaten bearbeiten ==", p.Screen());
        }

        // Rule: a sign-off the server refuses (its session ended) is reported, not taken for saved.
        [Fact]
        public void RefusedSignOffIsReported()
        {
            using var s = OnDay(-1);
            var p = s.Phone;
            p.LongPressRow("GridDispoTime", 2);
            p.Tap("Tätigkeitsbestätigung");
            p.Sign("signaturePadStaff", "M. Mustermann");
            SessionTests.EndServerSession(s);
            p.Tap("Bestätigen");
            Assert.Contains("Ihre Sitzung ist abgelaufen", p.Alert);
            Assert.IsType<PageDispoTimeConfirmationReport>(p.CurrentPage);
        }

        static bool IsPng(Image image)
        {
            var stream = ((StreamImageSource)image.Source).Stream(CancellationToken.None).Result;
            var head = new byte[4];
            return stream.Read(head, 0, 4) == 4 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G';
        }

        // The seed with one more element (a case the shared seed leaves out).
        static string SeedWith(string element) => AppSession.SeedCopy(seed => seed.Add(XElement.Parse(element)));
    }
}
