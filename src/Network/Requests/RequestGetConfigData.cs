/*
 * Requests the configuration data. Through IRequestOfflineCapable, its raw XML response may be
 * served from cache under one fixed file name. Offline writes are not supported.
 */
using System;
using System.Xml.Serialization;
using System.Threading.Tasks;
using CYDARA.Storage;
using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetConfigData : Request, IRequestOfflineCapable
    {
        public RequestGetConfigData()
        {
            RequestType = RequestTypes.GET_CYDARA_CONFIGDATA;
            serializerRequest = new XmlSerializer(typeof(RequestGetConfigData));
        }

        /// <summary>
        /// No field goes into the name, so there is a single cached copy.
        /// </summary>
        public string GetOfflineFilename()
        {
            return "RequestGetConfigData.xml";
        }

        /// <summary>
        /// SupportsOfflineSet returns false for this request, and calling this method throws.
        /// </summary>
        public Task SetOfflineData()
        {
            throw new NotSupportedException();
        }

        public bool SupportsOfflineGetResponse()
        {
            return false;
        }

        public bool SupportsOfflineGetResponseXml()
        {
            return true;
        }

        public bool SupportsOfflineSet()
        {
            return false;
        }
    }

}
