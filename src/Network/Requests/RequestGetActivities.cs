/*
 * Builds the request for the activity list, with or without birthday greetings. Offline, its raw
 * XML response can be read from a cache file. The flag is stored as 0 or 1, so it serializes as a
 * number and also keys the cache file.
 */
using System;
using System.Xml.Serialization;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetActivities : Request, IRequestOfflineCapable
    {
        /// <summary>
        /// Serialized as 0 or 1. It is also part of the offline file name, so the two variants are
        /// cached separately.
        /// </summary>
        public int iswithbirthdaygreeting { get; set; }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor. This one delegates, so the request type
        /// and serializer are still set.
        /// </summary>
        public RequestGetActivities() : this(false) { }
        public RequestGetActivities(bool isWithBirthdayGreeting = false)
        {
            RequestType = RequestTypes.GET_CYDARA_ACTIVITIES;
            iswithbirthdaygreeting = isWithBirthdayGreeting ? 1 : 0;
            serializerRequest = new XmlSerializer(typeof(RequestGetActivities));
        }

        /// <summary>
        /// Example: a request built with true maps to RequestGetActivities_1.xml.
        /// </summary>
        public string GetOfflineFilename()
        {
            return "RequestGetActivities_" + iswithbirthdaygreeting.ToString() + ".xml";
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

        public Task SetOfflineData()
        {
            throw new NotSupportedException();
        }
    }
}
