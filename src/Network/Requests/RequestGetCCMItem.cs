/*
 * Requests a single CCM item, identified by the guid string given to the constructor and
 * serialized as the ccmitemguid element.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetCCMItem : Request
    {
        public string ccmitemguid
        {
            get;
            set;
        }

        public RequestGetCCMItem(string ccmitemguid)
        {
            this.ccmitemguid = ccmitemguid;
            RequestType = RequestTypes.GET_CYDARA_CCMITEM;
            serializerRequest = new XmlSerializer(typeof(RequestGetCCMItem));
        }

        /// <summary>
        /// Sets nothing. Only the constructor taking a guid fills RequestType and the serializer.
        /// </summary>
        public RequestGetCCMItem() { }
    }
}
