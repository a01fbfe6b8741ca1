/*
 * Sends one report part for a job and date. It is wrapped with the job id, a yyyy-MM-dd date and a
 * deleted flag sent as 0 or 1, which defaults to 0.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestSetDispotimeReportPart : Request
    {
        /// <summary>
        /// Serialized as request_xml, holding the part itself alongside jobid, date and isdeleted.
        /// </summary>
        [XmlElement("request_xml")]
        public TransferReportPartXMLWrapper transferreportpart {
            get;
            set;
        }

        /// <summary>
        /// Leaves the wrapper null and the type and serializer unset.
        /// </summary>
        public RequestSetDispotimeReportPart() { }

        public RequestSetDispotimeReportPart(ReportPart rp, int jobid, DateTime d,bool isdeleted = false)
        {
            RequestType = RequestTypes.SET_CYDARA_DISPOTIME_REPORTPART;
            transferreportpart = new TransferReportPartXMLWrapper();
            transferreportpart.m_reportpart = rp;
            transferreportpart.jobid = jobid;
            transferreportpart.date = d.ToString("yyyy-MM-dd");
            transferreportpart.isdeleted = isdeleted ? 1 : 0;
            serializerRequest = new XmlSerializer(typeof(RequestSetDispotimeReportPart));
        }
    }
}
