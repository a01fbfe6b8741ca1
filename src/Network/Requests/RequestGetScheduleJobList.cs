/*
 * Requests scheduled jobs between two dates, sent as yyyy-MM-dd text in date1 and date2. The
 * parameterless constructor leaves the type and serializer unset.
 */
using System;
using System.Xml.Serialization;
using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetScheduleJobList : Request
    {
        public string date1
        {
            get;set;
        }

        public string date2
        {
            get;set;
        }

        public RequestGetScheduleJobList(DateTime d1, DateTime d2)
        {
            date1 = d1.ToString("yyyy-MM-dd");
            date2 = d2.ToString("yyyy-MM-dd");
            RequestType = RequestTypes.GET_CYDARA_SCHEDULEJOBLIST;
            serializerRequest = new XmlSerializer(typeof(RequestGetScheduleJobList));
        }

        public RequestGetScheduleJobList() { }
    }
}
