using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using CYDARA.Host;
using CYDARA.StubServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace CYDARA.Tests
{
    // One job run: the web service stand-in (with the portal lookup on https 127.0.0.1:443) and the
    // app started through the host with a fresh data folder, logged in unless asked otherwise.
    public sealed class AppSession : IDisposable
    {
        public static readonly string Root = FindRoot();
        static bool _portalReady;

        public WebApplication Server { get; private set; }
        public Phone Phone { get; private set; }
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "cydara-tests", Guid.NewGuid().ToString("N"));

        public static AppSession Start(bool login = true, string user = "max", string password = "geheim", string seed = null)
        {
            PreparePortal();
            var s = new AppSession();
            s.Server = StubServerHost.StartAsync(0, Path.Combine(Root, "stubs/server/.cert"), seed).GetAwaiter().GetResult();
            try
            {
                s.Phone = Phone.Start(s.DataDir, () => new App());
                if (login) s.Login(user, password);
            }
            catch
            {
                s.Dispose();
                throw;
            }
            return s;
        }

        // Starts the app again on the same data folder (a new run of the app on the same phone).
        public void Restart()
        {
            Phone.Quit();
            Phone.Dispose();
            Phone = Phone.Start(DataDir, () => new App());
        }

        public Store Store => Server.Services.GetRequiredService<Store>();

        // A request sent to the server as another device of that user would, the reply read as the app reads it.
        public XElement CallAs(string user, string password, string type, params object[] content)
        {
            XElement call(XElement rq) => XElement.Parse(WebUtility.HtmlDecode(Encoding.UTF8.GetString(Store.Handle(rq.ToString()).body)));
            var token = call(new XElement("request", new XElement("request_type", "LOGIN"), new XElement("request_customer_name", "DEMO"),
                new XElement("data", new XElement("username", user), new XElement("password", password)))).Element("response_data2").Value;
            return call(new XElement("request", new XElement("request_type", type), new XElement("token", token), content));
        }

        public XElement Call(string type, params object[] content) => CallAs("max", "geheim", type, content);

        // Today's time entries of max as the server holds them.
        public XElement[] ServerEntries() => Call("GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS", new XElement("date", DateTime.Today.ToString("yyyy-MM-dd")))
            .Descendants("reportpersondetail").ToArray();

        // A copy of the seed, changed for one test; its path goes to Start(seed: ...).
        public static string SeedCopy(Action<XElement> change)
        {
            var seed = XElement.Load(Path.Combine(Root, "stubs/server/seed.xml"));
            change(seed);
            var path = Path.Combine(Path.GetTempPath(), "cydara-tests", Guid.NewGuid().ToString("N") + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            seed.Save(path);
            return path;
        }

        public void Login(string user = "max", string password = "geheim", string client = "DEMO")
        {
            Phone.Type("txtClient", client);
            Phone.Type("txtUsername", user);
            Phone.Type("txtPassword", password);
            Phone.Tap("Anmelden");
        }

        public void Dispose()
        {
            Phone?.Dispose();
            Server?.StopAsync().GetAwaiter().GetResult();
            (Server as IAsyncDisposable)?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "CYDARA.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        // The app names the portal host in code: stubs/portal-setup points it at this machine and
        // makes the certificate, which this process then trusts (as stubs/start does for the host).
        static void PreparePortal()
        {
            if (_portalReady) return;
            var setup = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs/portal-setup")) { RedirectStandardOutput = true });
            setup.StandardOutput.ReadToEnd();
            setup.WaitForExit();
            var cert = Path.Combine(Root, "stubs/server/.cert/cert.pem");
            Environment.SetEnvironmentVariable("SSL_CERT_FILE", cert);
            setenv("SSL_CERT_FILE", cert, 1);
            _portalReady = true;
        }
    }
}
