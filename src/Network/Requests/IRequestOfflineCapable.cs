using System.Threading.Tasks;

namespace CYDARA.Network.Requests
{
    /// <summary>
    /// Implemented by requests whose responses can be cached. OfflineModeController casts a Request
    /// to it and uses GetOfflineFilename as the cache file name.
    /// </summary>
    interface IRequestOfflineCapable
    {
        /// <summary>
        /// Returns the filename used for offlne caching
        /// </summary>
        string GetOfflineFilename();
        /// <summary>
        /// Returns true if the class supports offline GETs returning plain xml
        /// </summary>
        bool SupportsOfflineGetResponseXml();
        /// <summary>
        /// Returns true if the class supports offline GETs returning JSON
        /// </summary>
        bool SupportsOfflineGetResponse();
        /// <summary>
        /// Returns true if the class supports offline SETs
        /// </summary>
        bool SupportsOfflineSet();
        /// <summary>
        /// Sets data for offline usage
        /// </summary>
        Task SetOfflineData();
    }
}
