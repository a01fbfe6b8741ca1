using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 23-28: a job's report, recording, editing, duplicating and removing parts, scanning,
    // error details. Seed: job A-1002 (row 2 of "Aufträge") has today rp-1 (early shift, HU-501,
    // two error details) and rp-2 (late shift, HU-502); A-1001 (row 1) has no records yet.
    public class ReportTests
    {
        static AppSession Report(int jobRow, string seed = null)
        {
            var s = AppSession.Start(seed: seed);
            s.Phone.Tab("Aufträge");
            s.Phone.TapRow("GridJobs", jobRow);
            return s;
        }

        static XElement Job(AppSession s, int id) =>
            s.Store.Seed.Elements("job").First(j => (int)j.Attribute("id") == id);

        // A seed copy with shifts in use.
        static string ShiftSeed() => AppSession.SeedCopy(seed =>
            seed.Elements("config").First(c => (string)c.Attribute("key") == "cydara.dispotime.useshifts").SetAttributeValue("value", "1"));

        // Job 23: a tapped job opens its report for all shifts, listing its part records.
        [Fact]
        public void OpeningAJobShowsItsReportParts()
        {
            using var s = Report(2);
            var screen = s.Phone.Screen();
            Assert.IsType<PageReport>(s.Phone.CurrentPage);
            Assert.Contains("A-1002 - Inspektion Pumpstation (Stadtwerke Beispielstadt)", screen);
            Assert.Contains("LabelShift: Alle Schichten", screen);
            Assert.Contains("Werkteil | HU-Nr./Serien-Nr. | Charge/LS-Nr. | Geprüft | i.O. | n.i.O. | nachg. | nachg. i.O. | gesperrt", screen);
            Assert.Contains("1: F DR-50 DR-50-N | HU-501 | CH-12 LS-9001 | 50 | 44 | 6 | 4 | 3 | 2", screen);
            Assert.Contains("2: S DR-50 DR-50-N | HU-502 | CH-13 LS-9002 | 30 | 30 | 0 | 0 | 0 | 0", screen);
        }

        // Job 24: a new part record is sent and appears in the grid; cancel asks first.
        [Fact]
        public void RecordingAPartAddsItsRow()
        {
            using var s = Report(1);
            var p = s.Phone;
            p.Tap("Neue Erfassung");
            p.Pick("cmbPart", "PN-100 - PN-100-L (Halter links)");
            p.Type("txtChecked", "20");
            p.Type("txtOK", "19");
            p.Type("txtNotOK", "1");
            p.Type("cmbPartContainerNumber", "HU-9");
            p.Type("cmbPartChargeNumber", "CH-1");
            p.Type("cmbPartDeliveryNumber", "LS-1");
            p.Tap("ButtonOK");

            Assert.IsType<PageReport>(p.CurrentPage);
            Assert.Contains("1: F PN-100 PN-100-L | HU-9 | CH-1 LS-1 | 20 | 19 | 1 | 0 | 0 | 0", p.Screen());

            p.Tap("Neue Erfassung");
            p.Tap("ButtonCancel");
            Assert.Contains("Möchten Sie die Bearbeitung wirklich abbrechen", p.Alert);
            p.Answer("Nein");
            Assert.IsType<PageReportPartEdit>(p.CurrentPage);
            p.Back();
            p.Answer("Ja");
            Assert.IsType<PageReport>(p.CurrentPage);
            Assert.Contains("grid GridParts: 1 rows", p.Screen());
        }

        // Job 24, check: a job whose parts are gone meanwhile has nothing to record; a job gone
        // altogether has no parts either, and its records can no longer be edited. With the
        // session ended on the server, recording leads to the expiry alert and the login page.
        [Fact]
        public void RecordingWithoutJobPartsShowsAlert()
        {
            using var s = Report(2);
            var p = s.Phone;
            Job(s, 4712).Elements("part").Remove();
            p.Tap("Neue Erfassung");
            Assert.Contains("Keine Werkteile vorhanden", p.Alert);
            p.Answer("OK");

            Job(s, 4712).Remove();
            p.Tap("Neue Erfassung");
            Assert.Contains("Keine Werkteile vorhanden", p.Alert);
            p.Answer("OK");
            p.TapRow("GridParts", 1);
            Assert.Contains("Auftrag nicht verfügbar", p.Alert);
            p.Answer("OK");

            SessionTests.EndServerSession(s);
            p.Tap("Neue Erfassung");
            Assert.Contains("Ihre Sitzung ist abgelaufen", p.Alert);
            p.Answer("OK");
            Assert.IsType<PageLogin>(p.CurrentPage);
        }

        // Job 25: a tapped row is edited in place; "Datensatz duplizieren" adds a copy. The header
        // row's menu has no record to edit.
        [Fact]
        public void EditingAndDuplicatingAPartRecord()
        {
            using var s = Report(2);
            var p = s.Phone;
            p.LongPressRow("GridParts", 0);
            p.Tap("Datensatz bearbeiten");
            Assert.IsType<PageReport>(p.CurrentPage);

            p.TapRow("GridParts", 2);
            Assert.Equal("HU-502", p.Get<Syncfusion.XForms.ComboBox.SfComboBox>("cmbPartContainerNumber").Text);
            p.Type("txtChecked", "35");
            p.Type("txtOK", "33");
            p.Type("txtFailed", "2");
            // without a network the save fails with an alert and the edits stay for another try
            p.Network(false);
            p.Tap("ButtonOK");
            Assert.Contains("Fehler", p.Alert);
            p.Answer("OK");
            p.Network(true);
            Assert.Equal("35", p.Get<Syncfusion.XForms.ComboBox.SfComboBox>("txtChecked").Text);
            p.Tap("ButtonOK");
            Assert.Contains("2: S DR-50 DR-50-N | HU-502 | CH-13 LS-9002 | 35 | 33 | 0 | 0 | 0 | 2", p.Screen());

            p.LongPressRow("GridParts", 2);
            p.Tap("Datensatz duplizieren");
            p.Type("txtChecked", "5");
            p.Type("txtOK", "5");
            p.Tap("ButtonOK");
            var screen = p.Screen();
            Assert.Contains("grid GridParts: 3 rows", screen);
            Assert.Contains("S DR-50 DR-50-N | HU-502 | CH-13 LS-9002 | 35 | 33 | 0 | 0 | 0 | 2", screen);
            // the copy takes the shift the page picks for this report (all shifts: the first)
            Assert.Contains("F DR-50 DR-50-N | HU-502 | CH-13 LS-9002 | 5 | 5 | 0 | 0 | 0 | 0", screen);
        }

        // Job 26: "Datensatz entfernen" asks, then the row goes.
        [Fact]
        public void RemovingAPartRecord()
        {
            using var s = Report(2);
            var p = s.Phone;
            p.LongPressRow("GridParts", 1);
            p.Tap("Datensatz entfernen");
            Assert.Contains("Datensatz löschen", p.Alert);
            p.Answer("Nein");
            Assert.Contains("grid GridParts: 2 rows", p.Screen());

            p.LongPressRow("GridParts", 1);
            p.Tap("Datensatz entfernen");
            p.Network(false);
            p.Answer("Ja");
            Assert.Contains("Fehler", p.Alert);
            p.Answer("OK");
            p.Network(true);
            Assert.Contains("grid GridParts: 2 rows", p.Screen());

            p.LongPressRow("GridParts", 1);
            p.Tap("Datensatz entfernen");
            p.Answer("Ja");
            var screen = p.Screen();
            Assert.Contains("grid GridParts: 1 rows", screen);
            Assert.DoesNotContain("HU-501", screen);

            // reopened, the report still lacks it
            p.Back();
            p.TapRow("GridJobs", 2);
            screen = p.Screen();
            Assert.Contains("grid GridParts: 1 rows", screen);
            Assert.DoesNotContain("HU-501", screen);
        }

        // Job 27: a scan button opens the scanner; the scanned code fills its field.
        [Fact]
        public void ScanningABarcodeFillsTheField()
        {
            using var s = Report(1);
            var p = s.Phone;
            p.Tap("Neue Erfassung");
            p.Tap("ButtonScanPartSerialNumber");
            Assert.Contains("Barcode/QR-Code scannen", p.Screen());
            p.Scan("SN-4711");
            Assert.IsType<PageReportPartEdit>(p.CurrentPage);
            Assert.Equal("SN-4711", p.Get<Syncfusion.XForms.ComboBox.SfComboBox>("cmbPartSerialNumber").Text);
            p.Tap("ButtonOK");
            Assert.Contains("1: F PN-100 PN-100-L | SN-4711 |", p.Screen());
        }

        // Job 28: an error detail from the catalogue is recorded and saved with the part; an
        // emptied count field counts 0, a large count is kept.
        [Fact]
        public void RecordingErrorDetailsSavesThemWithThePart()
        {
            using var s = Report(1);
            var p = s.Phone;
            p.Tap("Neue Erfassung");
            p.Pick("cmbPart", "PN-200 (Antriebswelle)");
            p.Type("txtChecked", "40000");
            p.Type("txtOK", "");
            p.Type("txtNotOK", "3");
            p.Tap("Fehlerdetails");
            p.Tap("Neuer Fehlerdetail-Eintrag");
            p.Tap("ButtonCatalogueSelector1");
            p.Tap("Übernehmen");
            p.Type("txtNotOK", "2");
            p.Type("txtFailed", "1");
            p.Type("txtFailed", "");
            p.Tap("Speichern");
            Assert.Contains("1: E01 | Kratzer | 2 | 0 | 0 | 0", p.Screen());
            p.Tap("Zurück zur Werkteileansicht");
            p.Tap("ButtonOK");
            Assert.Contains("| 40000 | 0 | 3 | 0 | 0 | 0", p.Screen());

            p.TapRow("GridParts", 1);
            p.Tap("Fehlerdetails");
            Assert.Contains("1: E01 | Kratzer | 2 | 0 | 0 | 0", p.Screen());
        }

        // Job 28, checks: a part without catalogue gets an alert; delete and cancel ask first; a
        // tap on the header row opens nothing.
        [Fact]
        public void ErrorDetailChecksAndConfirmations()
        {
            using var s = Report(2);
            var p = s.Phone;
            p.TapRow("GridParts", 1);
            p.Tap("Fehlerdetails");
            p.TapRow("GridErrorDetails", 0);
            Assert.IsType<PageReportPartEditErrorDetails>(p.CurrentPage);
            p.LongPressRow("GridErrorDetails", 2);
            p.Tap("Löschen");
            Assert.Contains("Fehlerdetail-Eintrag löschen", p.Alert);
            p.Answer("Ja");
            Assert.Contains("grid GridErrorDetails: 1 rows", p.Screen());

            p.Tap("Neuer Fehlerdetail-Eintrag");
            p.Tap("ButtonCancel");
            Assert.Contains("Möchten Sie die Bearbeitung wirklich abbrechen", p.Alert);
            p.Answer("Ja");
            Assert.IsType<PageReportPartEditErrorDetails>(p.CurrentPage);

            Job(s, 4712).Descendants("error").Remove();
            p.Tap("ButtonBack");
            p.Tap("ButtonCancel");
            p.Answer("Ja");
            p.TapRow("GridParts", 1);
            p.Tap("Fehlerdetails");
            p.Tap("Neuer Fehlerdetail-Eintrag");
            p.Tap("ButtonCatalogueSelector1");
            Assert.Contains("Für dieses Werkteil sind keine Katalogfehlerdetails vorhanden", p.Alert);
        }

        // Rule: with shifts in use the popup opens one shift's report, which lists that shift's
        // records only; a record made there gets that shift.
        [Fact]
        public void ShiftReportListsOnlyItsShift()
        {
            using var s = Report(2, ShiftSeed());
            var p = s.Phone;
            p.Tap("Bericht Spätschicht öffnen");
            var screen = p.Screen();
            Assert.Contains("LabelShift: Spätschicht", screen);
            Assert.Contains("grid GridParts: 1 rows", screen);
            Assert.Contains("1: S DR-50 DR-50-N | HU-502", screen);

            p.Tap("Neue Erfassung");
            Assert.Equal("Spätschicht", p.Get<Syncfusion.XForms.ComboBox.SfComboBox>("cmbShift").Text);
            p.Type("cmbPartContainerNumber", "HU-503");
            p.Tap("ButtonOK");
            Assert.Contains("2: S DR-50 DR-50-N | HU-503", p.Screen());

            p.Back();
            p.TapRow("GridJobs", 2);
            p.Tap("Bericht Frühschicht öffnen");
            screen = p.Screen();
            Assert.Contains("grid GridParts: 1 rows", screen);
            Assert.Contains("1: F DR-50 DR-50-N | HU-501", screen);

            p.Back();
            p.TapRow("GridJobs", 2);
            p.Tap("Vollständigen Bericht öffnen");
            Assert.Contains("grid GridParts: 3 rows", p.Screen());
        }

        // Rule: the distributed counts are the error details' sums, the open ones the part's counts
        // less those; editing a detail counts its typed values instead of its saved ones.
        [Fact]
        public void ErrorDetailCountsDistributedAndOpen()
        {
            using var s = Report(2);
            var p = s.Phone;
            p.TapRow("GridParts", 1);
            p.Tap("Fehlerdetails");
            string Counts() => string.Join(" ", new[] { "NotOk", "Reworked", "ReworkedOK", "Failed" }.SelectMany(k =>
                new[] { "", "Used", "Open" }.Select(x => p.Get<Xamarin.Forms.Label>("LabelCount" + k + x).Text)));
            Assert.Equal("6 5 1 4 4 0 3 3 0 2 1 1", Counts());

            p.TapRow("GridErrorDetails", 1);
            p.Type("txtNotOK", "5");
            p.Type("txtFailed", "0");
            Assert.Equal("6 6 0 4 4 0 3 3 0 2 0 2", Counts());
            p.Tap("Speichern");
            Assert.Equal("6 6 0 4 4 0 3 3 0 2 0 2", Counts());
        }
    }
}
