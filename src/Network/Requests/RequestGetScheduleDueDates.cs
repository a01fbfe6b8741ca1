/*
 * Requests the schedule due dates. It carries no data beyond the request type set in the
 * constructor.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetScheduleDueDates : Request
    {
        public RequestGetScheduleDueDates()
        {
            RequestType = RequestTypes.GET_CYDARA_SCHEDULEDUEDATES;
            serializerRequest = new XmlSerializer(typeof(RequestGetScheduleDueDates));
        }
    }
}
