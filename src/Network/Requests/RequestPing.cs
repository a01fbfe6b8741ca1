/*
 * Sends a ping request that carries no data beyond the request type.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestPing : Request
    {
        public RequestPing()
        {
            RequestType = RequestTypes.PING;
            serializerRequest = new XmlSerializer(typeof(RequestPing));
        }
    }
}
