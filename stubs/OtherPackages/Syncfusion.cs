// Stand-in for Syncfusion's C#-only parts the app uses: Syncfusion.Data, Syncfusion.Licensing and the namespaces it only imports.
namespace Syncfusion.Data
{
    public enum ListSortDirection { Ascending }

    /// <summary>A group of grid rows (only named by the app).</summary>
    public class Group { }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string _licenseKey;

        /// <summary>Keeps the key; it unlocks nothing here.</summary>
        public static void RegisterLicense(string licenseKey) => _licenseKey = licenseKey;
    }
}

// Namespaces the app imports without using anything from them; a namespace exists only with a type in it.
namespace Syncfusion.Data.Extensions { internal static class NamespaceMarker { } }
