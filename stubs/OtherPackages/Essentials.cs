// Stand-in for Xamarin.Essentials (only what the app calls), answered from this machine; Launcher and Browser hand the address to the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }
    public enum BrowserLaunchMode { SystemPreferred }

    public static class AppInfo
    {
        /// <summary>The version of the program that runs the app.</summary>
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "";
    }

    public static class VersionTracking
    {
        public static void Track() { }
        public static string CurrentVersion => AppInfo.VersionString;
    }

    /// <summary>The machine's network interfaces; CYDARA_NETWORK=none stands for a phone without network.</summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                if (Offline) return NetworkAccess.None;
                var up = Up().ToList();
                return up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback) ? NetworkAccess.Internet
                    : up.Any() ? NetworkAccess.Local : NetworkAccess.None;
            }
        }

        private static bool Offline => Environment.GetEnvironmentVariable("CYDARA_NETWORK") == "none";

        private static IEnumerable<NetworkInterface> Up()
            => NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown && n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
    }

    public static class Launcher
    {
        /// <summary>Hands the address (tel:, mailto:, ...) to the host, which shows it.</summary>
        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine("open: " + uri);
            return Task.CompletedTask;
        }

        /// <summary>Hands the file's path to the host, which shows it.</summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.Out.WriteLine("open: " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        /// <summary>Hands the address to the host, which shows it.</summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.Out.WriteLine("open: " + uri);
            return Task.CompletedTask;
        }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
