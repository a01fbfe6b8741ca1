// Stand-in for the CYDARA web service: starts the data receiver, the portal lookup and the geocoder.
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace CYDARA.StubServer;

/// <summary>Starts the stand-in in-process (tests) or from Program.Main. Each start has fresh state.</summary>
public static class StubServerHost
{
    public const int DefaultPort = 5080;

    /// <summary>
    /// Listens with http on 127.0.0.1:httpPort (0 = a free port; see ReceiverUrl) and, when certDir
    /// names a folder with cert.pem/key.pem, with https on 127.0.0.1:443. seedPath null = seed.xml
    /// next to the assembly. Stop with StopAsync/DisposeAsync.
    /// </summary>
    public static async Task<WebApplication> StartAsync(int httpPort, string certDir = null, string seedPath = null)
    {
        var store = new Store(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.xml"));
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseKestrelCore();
        builder.Services.AddRoutingCore();
        builder.Services.AddSingleton(store);
        builder.WebHost.ConfigureKestrel(k =>
        {
            k.Listen(System.Net.IPAddress.Loopback, httpPort);
            if (certDir != null)
            {
                var cert = X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "cert.pem"), Path.Combine(certDir, "key.pem"));
                k.Listen(System.Net.IPAddress.Loopback, 443, o => o.UseHttps(cert));
            }
        });
        var app = builder.Build();
        app.UseRouting();

        app.MapPost("/interfaces/pritezo_apps_data_receiver.php", async (HttpContext ctx) =>
        {
            string body;
            using (var r = new StreamReader(ctx.Request.Body, Encoding.UTF8)) body = await r.ReadToEndAsync();
            var (status, type, bytes) = store.Handle(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            await ctx.Response.Body.WriteAsync(bytes);
        });
        app.MapGet("/interfaces/pritezo_getportalurl.php", (HttpContext ctx) =>
        {
            string code = ctx.Request.Query["code"];
            return store.IsClient(code)
                ? Results.Text(store.ReceiverUrl, "text/plain", Encoding.UTF8)
                : Results.Text("Unbekannter Kunde", "text/plain", Encoding.UTF8, 404);
        });
        app.MapGet("/maps/api/geocode/xml", (HttpContext ctx) =>
            Results.Text(store.Geocode(ctx.Request.Query["address"]), "application/xml", Encoding.UTF8));

        await app.StartAsync();
        var port = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses
            .Select(a => new Uri(a)).First(u => u.Scheme == "http").Port;
        store.ReceiverUrl = $"http://127.0.0.1:{port}/interfaces/pritezo_apps_data_receiver.php";
        return app;
    }

    /// <summary>The receiver URL of a started server (its actual http port).</summary>
    public static string ReceiverUrl(this WebApplication app) => app.Services.GetRequiredService<Store>().ReceiverUrl;
}

public static class Program
{
    public static async Task Main(string[] args)
    {
        int port = StubServerHost.DefaultPort;
        string certDir = null, seed = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--portal-cert") certDir = args[++i];
            else if (args[i] == "--seed") seed = args[++i];
        }
        var app = await StubServerHost.StartAsync(port, certDir, seed);
        Console.WriteLine("StubServer: " + app.ReceiverUrl() + (certDir != null ? " (+ https on 127.0.0.1:443)" : ""));
        await app.WaitForShutdownAsync();
    }
}
