/*
 * Builds a request that sends a date range together with the identifying fields of a schedule due
 * date, serialized under a request root.
 */
using System;
using System.Xml.Serialization;

using CYDARA.Models; // needed for Models

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]

    public class RequestSetScheduleDueDateRequest : Request
    {
        public string datefrom { get; set; }
        public string dateto { get; set; }
        public string identkey { get; set; }
        public string persongroupguid { get; set; }
        public int jobid { get; set; }
        public string ccmitemguid { get; set; }
        public string name { get; set; }


        /// <summary>
        /// Both dates are formatted as "yyyy-MM-dd HH:mm:ss" in 24-hour time with no offset. The
        /// other fields are copied from dueDate, which must not be null.
        /// </summary>
        public RequestSetScheduleDueDateRequest(DateTime dfrom, DateTime dTo, ScheduleDueDate dueDate)
        {
            RequestType = RequestTypes.SET_CYDARA_SCHEDULEDUEDATEREQUEST;
            datefrom = dfrom.ToString("yyyy-MM-dd HH:mm:ss");
            dateto = dTo.ToString("yyyy-MM-dd HH:mm:ss");
            identkey = dueDate.identkey;
            jobid = dueDate.jobid;
            persongroupguid = dueDate.persongroupguid;
            name = dueDate.name;
            ccmitemguid = dueDate.ccmitemguid;

            // serializerRequest is built for this concrete type, so serializing through it
            // includes the fields declared here.
            serializerRequest = new XmlSerializer(typeof(RequestSetScheduleDueDateRequest));
        }
        /// <summary>
        /// Parameterless constructor for XmlSerializer; it leaves RequestType and serializerRequest
        /// unset.
        /// </summary>
        public RequestSetScheduleDueDateRequest()
        { }
    }

}
