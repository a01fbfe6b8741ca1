/*
 * Serializable holder whose only content is one person-detail record, written under the element
 * name reportpersondetail.
 */
using System.Xml.Serialization;

using CYDARA.Models;

namespace CYDARA.Network.Requests
{
    [System.Serializable]
    public class TransferReportPersonDetailsXMLWrapper
    {
        [XmlElement("reportpersondetail")]
        public TransferReportPersonDetails m_reportpersondetail { get; set; }
    }
}
