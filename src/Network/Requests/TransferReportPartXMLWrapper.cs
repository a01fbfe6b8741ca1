/*
 * Serializable holder that pairs one report part, written as reportpart, with a job id, a date
 * string and a deletion flag defaulting to 0.
 */
using System.Xml.Serialization;
using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [System.Serializable]
    public class TransferReportPartXMLWrapper
    {
        [XmlElement("reportpart")]
        public ReportPart m_reportpart { get; set; }

        public int jobid { get; set; }

        public string date { get; set; }

        public int isdeleted { get; set; } = 0;
    }
}
