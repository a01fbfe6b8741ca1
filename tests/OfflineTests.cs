using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using CYDARA.StubServer;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 31-32: go offline, record time from the cache, go online and sync (PageMain's status button).
    public class OfflineTests
    {
        // Offline mode logs in again with the saved login data, so the user saves it at login.
        static AppSession StartSaved(string seed = null)
        {
            var s = AppSession.Start(login: false, seed: seed);
            s.Phone.Check("chkSaveLoginData", true);
            s.Login();
            return s;
        }

        static string RpdCache(AppSession s) =>
            Path.Combine(s.DataDir, "OfflineCache", "RequestGetDispotimeReportPersonDetails_" + DateTime.Today.ToString("yyyy-MM-dd") + ".xml");

        static string StatusButton(AppSession s) => s.Phone.Get<Syncfusion.XForms.Buttons.SfButton>("ButtonOffline").Text;

        static XElement[] ServerEntries(AppSession s) => s.ServerEntries();

        static void GoOfflineAndStartPresence(AppSession s)
        {
            s.Phone.Tap("ButtonOffline");
            Assert.Null(s.Phone.Alert);
            Assert.Equal("Offline-Modus", StatusButton(s));
            s.Phone.Tap("ButtonPresenceStart");
            Assert.Null(s.Phone.Alert);
            Assert.Equal("Erfassung läuft auf Anwesenheit.", s.Phone.Get<Xamarin.Forms.Label>("LabelInfoDispoTime").Text);
        }

        // Offline: presence started and stopped, its entry signed by MEIER on the confirmation page (not yet sent).
        static void SignPresenceOffline(AppSession s)
        {
            var p = s.Phone;
            GoOfflineAndStartPresence(s);
            p.Tap("ButtonPresenceStop");
            p.Tab("DispoTime");
            p.Tap("ButtonViewJobsPresence");
            p.LongPressRow("GridDispoTime", 1);
            p.Tap("Tätigkeitsbestätigung");
            p.Type("txtName", "MEIER");
            p.Sign("signaturePadStaff", "10,10 20,20");
        }

        // Job 31: the server's data is cached, and time recorded offline goes into the cache only.
        [Fact]
        public void GoOfflineRecordsTimeInTheCache()
        {
            using var s = StartSaved();
            GoOfflineAndStartPresence(s);

            foreach (var f in new[] { "Login.xml", "RequestGetConfigData.xml", "RequestGetActivities_1.xml" })
                Assert.True(File.Exists(Path.Combine(s.DataDir, "OfflineCache", f)), f);
            var cached = XElement.Load(RpdCache(s)).Descendants("reportpersondetail").Single();
            Assert.Equal("ANW", cached.Element("jobnumber").Value);
            Assert.Equal("1", cached.Element("cache_isnew").Value);
            Assert.Equal("1", cached.Element("cache_isdirty").Value);
            Assert.Empty(ServerEntries(s));

            // the jobs tab's list (jobs with parts only) is not one of the cached lists
            s.Phone.Tab("Aufträge");
            Assert.DoesNotContain("INT-1 Innendienst", s.Phone.Screen());
        }

        // Job 31: offline, work on a job starts from the Start button's page without the server's
        // existing-entries check (the seed turns it on); going online sends the entry (issue 22).
        [Fact]
        public void GoOfflineStartsWorkOnAJob()
        {
            using var s = StartSaved();
            s.Phone.Tap("ButtonOffline");
            s.Phone.Network(false);

            s.Phone.Tap("ButtonStart");
            s.Phone.Pick("cmbJob", "A-1002 - Stadtwerke Beispielstadt");
            s.Phone.Tap("Starten");

            Assert.Null(s.Phone.Alert);
            var cached = XElement.Load(RpdCache(s)).Descendants("reportpersondetail").Single(x => x.Element("jobnumber").Value == "A-1002");
            Assert.Equal("1", cached.Element("cache_isnew").Value);
            Assert.Empty(ServerEntries(s));

            s.Phone.Network(true);
            s.Phone.Tap("ButtonOffline");

            Assert.Null(s.Phone.Alert);
            Assert.Single(ServerEntries(s), x => x.Element("jobnumber").Value == "A-1002");
        }

        // Job 32: going online sends the entry recorded and signed offline; the server then holds both.
        [Fact]
        public void GoOnlineSendsTheOfflineRecordingAndSignature()
        {
            using var s = StartSaved();
            var p = s.Phone;
            SignPresenceOffline(s);
            p.Tap("Bestätigen");
            Assert.Null(p.Alert);
            var begin = XElement.Load(RpdCache(s)).Descendants("employee_begin_readable").Single().Value;
            Assert.Empty(ServerEntries(s));

            p.Tap("ButtonOffline");

            Assert.Null(p.Alert);
            Assert.Equal("Online", StatusButton(s));
            Assert.True(p.Get<Xamarin.Forms.VisualElement>("btnDate").IsEnabled);
            var entry = ServerEntries(s).Single();
            Assert.Equal("ANW", entry.Element("jobnumber").Value);
            Assert.Equal(begin.Substring(0, 5), entry.Element("employee_begin_readable").Value);
            Assert.Equal("1", entry.Element("isconfirmed").Value);
            var report = s.Call("GET_CYDARA_DISPOTIME_CONFIRMATIONREPORT", new XElement("signatureid", entry.Element("signatureguid").Value));
            Assert.Equal("MEIER", report.Descendants("signaturename").Single().Value);
        }

        // Job 32: an upload the server refuses keeps the app offline with its data, for the entry (the
        // office removed its job meanwhile) and for the signature.
        [Fact]
        public void GoOnlineStaysOfflineWhenTheServerRefuses()
        {
            using var s = StartSaved();
            var p = s.Phone;
            SignPresenceOffline(s);
            p.Tap("Bestätigen");

            var job = s.Store.Seed.Elements("job").First(j => (string)j.Attribute("id") == "9002");
            job.Remove();
            p.Tap("ButtonOffline");
            Assert.StartsWith("Fehler beim Aktivieren des Online-Modus", p.Alert);
            Assert.Contains("Auftrag nicht gefunden", p.Alert);
            p.Answer("OK");
            Assert.Equal("Offline-Modus", StatusButton(s));
            Assert.Equal("1", XElement.Load(RpdCache(s)).Descendants("cache_isdirty").Single().Value);

            s.Store.Seed.Add(job);
            s.Store.Refused.Add("SET_CYDARA_DISPOTIME_CONFIRMATIONREPORT");
            p.Tap("ButtonOffline");
            Assert.StartsWith("Fehler beim Aktivieren des Online-Modus", p.Alert);
            p.Answer("OK");
            Assert.Equal("Offline-Modus", StatusButton(s));
        }

        // Job 18 offline: a signature that cannot be saved because the day's cache is missing
        // leaves no report file behind.
        [Fact]
        public void OfflineSignatureWithoutTheDaysCacheWritesNoReport()
        {
            using var s = StartSaved();
            var p = s.Phone;
            SignPresenceOffline(s);
            var reports = Directory.GetFiles(Path.GetDirectoryName(RpdCache(s)), "ConfirmationReport_*");
            File.Delete(RpdCache(s));

            p.Tap("Bestätigen");

            Assert.Equal(reports, Directory.GetFiles(Path.GetDirectoryName(RpdCache(s)), "ConfirmationReport_*"));
        }

        // Offline mode needs a network while it is switched on, and the config's permission.
        [Fact]
        public void GoOfflineNeedsNetworkAndPermission()
        {
            using (var s = StartSaved())
            {
                s.Phone.Network(false);
                // the page's 3-second timer shows the lost network on the button
                for (int i = 0; i < 50 && StatusButton(s) != "Offline (kein Netz)"; i++) Thread.Sleep(100);
                Assert.Equal("Offline (kein Netz)", StatusButton(s));
                s.Phone.Tap("ButtonOffline");
                Assert.StartsWith("Der Offline-Modus kann nicht aktiviert werden", s.Phone.Alert);
            }

            var seed = AppSession.SeedCopy(x =>
                x.Elements("config").First(c => (string)c.Attribute("key") == "cydara.allowoffline").SetAttributeValue("value", "0"));
            using (var s = StartSaved(seed))
            {
                s.Phone.Tap("ButtonOffline");
                Assert.StartsWith("Fehler beim Aktivieren des Offline-Modus", s.Phone.Alert);
                Assert.Contains("nicht die Erlaubnis", s.Phone.Alert);
                s.Phone.Answer("OK");
                Assert.Equal("Online", StatusButton(s));
            }
        }

        // A missing cache file answers 901; going online then warns that data may be incomplete and goes online.
        [Fact]
        public void GoOnlineWithAMissingCacheWarnsAndGoesOnline()
        {
            using var s = StartSaved();
            GoOfflineAndStartPresence(s);
            File.Delete(RpdCache(s));

            s.Phone.Tap("ButtonOffline");

            Assert.StartsWith("Fehler während des Aktivierens des Online-Modus", s.Phone.Alert);
            Assert.Contains("möglicherweise unvollständig", s.Phone.Alert);
            Assert.Contains("Fehler bei Datenabruf im Offline-Modus", s.Phone.Alert);
            s.Phone.Answer("OK");
            Assert.Equal("Online", StatusButton(s));
            Assert.Empty(ServerEntries(s));
        }

        // Offline, a request the cache cannot answer says so (the contacts tab).
        [Fact]
        public void OfflineARequestWithoutCacheSaysSo()
        {
            using var s = StartSaved();
            s.Phone.Tap("ButtonOffline");

            s.Phone.Tab("Kontakte");

            Assert.Contains("RequestGetContactList", s.Phone.Alert);
            Assert.Contains("Diese Anfrage kann im Offline-Modus nicht ausgeführt werden.", s.Phone.Alert);
        }
    }
}
