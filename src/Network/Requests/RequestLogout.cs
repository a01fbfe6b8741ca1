/*
 * Sends a logout request that carries no data beyond the request type.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestLogout : Request
    {
        public RequestLogout()
        {
            RequestType = RequestTypes.LOGOUT;
            serializerRequest = new XmlSerializer(typeof(RequestLogout));
        }
    }
}
