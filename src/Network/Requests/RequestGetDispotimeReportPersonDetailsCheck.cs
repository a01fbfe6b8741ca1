/*
 * Requests a check of report person details for a date, person group and job. The constructor sets
 * only the type and serializer, so the three public fields must be filled before the request is
 * sent.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispotimeReportPersonDetailsCheck : Request
    {
        public string date;

        public string persongroupguid;

        public int jobid;

        public RequestGetDispotimeReportPersonDetailsCheck()
        {            
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILSCHECK;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeReportPersonDetailsCheck));
        }
    }
}
