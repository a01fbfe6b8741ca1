/*
 * Supplies Xamarin.Forms with the platform services it needs to run headless in a console. Thread
 * checks, posted actions and timers go to the MainLoop passed in. Fonts, native sizes, colours,
 * theme and screen metrics are fixed values, and animation ticking is disabled. Application
 * properties persist to one file through DataContract serialization, written via a temporary file.
 * Isolated storage maps the paths Forms gives onto a folder under the data directory handed to
 * PlatformServices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CYDARA.Host
{
    // What Xamarin.Forms asks of a platform (Device.PlatformServices), answered from this machine.
    sealed class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// Owns the main thread: the thread check, posted actions and timers of this class are all
        /// delegated to it.
        /// </summary>
        readonly MainLoop _main;
        /// <summary>
        /// Root folder for per-app data; isolated storage lives in its "isolated" subfolder.
        /// </summary>
        readonly string _dataDir;
        public PlatformServices(MainLoop main, string dataDir, string runtimePlatform)
        {
            _main = main; _dataDir = dataDir; RuntimePlatform = runtimePlatform;
        }

        public string RuntimePlatform { get; }
        /// <summary>
        /// Forms marshals work onto the main thread whenever this is true, so it must match the
        /// loop's own thread test.
        /// </summary>
        public bool IsInvokeRequired => !_main.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        /// <summary>
        /// The lambda ignores Post's state argument, which is passed as null.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => _main.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => _main.StartTimer(interval, callback);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        /// <summary>
        /// Lowercase hex of the MD5 of the input's UTF-8 bytes; MD5 is 16 bytes, so any input, even
        /// an empty one, gives 32 characters.
        /// </summary>
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// No named colours are resolved: every name maps to Color.Default.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Neither request is carried out; both are only written to the console.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);
        public void QuitApplication() => Console.WriteLine("(the app asked to quit)");
        /// <summary>
        /// Native views are measured as a 40-unit-high box, as wide as the constraint allows up to
        /// 360, the scaled screen width; e.g. an infinite width constraint gives 360×40 and a
        /// constraint of 200 gives 200×40.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 360), 40));
        /// <summary>
        /// Each call makes a new IsolatedStorage, whose constructor creates
        /// &lt;dataDir&gt;/isolated if it is missing.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage(Path.Combine(_dataDir, "isolated"));

        /// <summary>
        /// Point sizes for named font sizes; any other value, such as NamedSize.Default or
        /// NamedSize.Body, gets 14.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20,
            NamedSize.Header => 24, NamedSize.Title => 22, NamedSize.Subtitle => 18, NamedSize.Caption => 12,
            _ => 14,
        };

        /// <summary>
        /// A non-success HTTP status yields a null stream rather than an exception; cancellation
        /// and network failures still throw from GetAsync.
        /// </summary>
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false) : null;
        }
    }

    // No screen to draw on: animations finish at once.
    sealed class HostTicker : Ticker
    {
        /// <summary>
        /// With SystemEnabled false, the ticker reports no system timer, and the empty hooks start
        /// and stop nothing.
        /// </summary>
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    /// <summary>
    /// A fixed portrait phone: 1080×2160 pixels are 360×720 units at scaling factor 3 (1080 / 3 =
    /// 360, 2160 / 3 = 720).
    /// </summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2160);
        public override Size ScaledScreenSize => new Size(360, 720);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Each of the six Device.Styles keys maps to an empty Label style, so lookups of these
            // keys find a style with no setters.
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    // Application.Properties kept in a file (as the phone keeps them between runs).
    sealed class PropertiesFile : IDeserializer
    {
        /// <summary>
        /// Set by the host before Forms loads or saves properties; if no file exists there, loading
        /// yields an empty dictionary.
        /// </summary>
        public static string Path;
        /// <summary>
        /// A single serializer serves both directions, typed to Dictionary&lt;string, object&gt;,
        /// so reads expect the same root type that writes produce.
        /// </summary>
        static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> result = null;
            // Any failure here, whether unreadable content, a foreign root type or a failed cast,
            // is logged and treated as having no saved properties.
            try
            {
                if (File.Exists(Path))
                    using (var s = File.OpenRead(Path))
                        result = (IDictionary<string, object>)Serializer.ReadObject(s);
            }
            catch (Exception e) { Console.WriteLine("(properties file unreadable: " + e.Message + ")"); }
            // Forms always gets a dictionary back, never null.
            return Task.FromResult(result ?? new Dictionary<string, object>());
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // Writing to a temporary file first and then moving it over Path keeps the previous
            // file intact if serialization fails partway.
            var tmp = Path + ".tmp";
            // A copy is written, so the serialized root is exactly Dictionary<string, object>
            // whatever IDictionary implementation Forms passes in.
            using (var s = File.Create(tmp))
                Serializer.WriteObject(s, new Dictionary<string, object>(properties));
            // The true argument lets the move replace an existing properties file.
            File.Move(tmp, Path, true);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Joins each path Forms gives onto _root with Path.Combine; the file system calls run
    /// synchronously and are wrapped in completed tasks.
    /// </summary>
    sealed class IsolatedStorage : IIsolatedStorageFile
    {
        readonly string _root;
        public IsolatedStorage(string root) { _root = root; Directory.CreateDirectory(root); }
        string P(string path) => System.IO.Path.Combine(_root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        /// <summary>
        /// File.GetLastWriteTimeUtc returns a UTC DateTime, so the resulting offset is zero.
        /// </summary>
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        /// <summary>
        /// Each open returns a new FileStream that the caller owns and must dispose.
        /// </summary>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(P(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
    }
}
