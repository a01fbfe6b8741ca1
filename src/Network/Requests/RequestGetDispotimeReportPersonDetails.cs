/*
 * Requests the person details of the dispo time report for one day, readable offline from a cached
 * XML file named after that date. The offline save of a confirmation report reads and rewrites
 * this same file for the app's current date.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;
using System.Threading.Tasks;
using CYDARA.Storage;
using System.Xml;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispotimeReportPersonDetails : Request, IRequestOfflineCapable
    {
        /// <summary>
        /// A public field rather than a property. XmlSerializer still writes it as an element,
        /// holding yyyy-MM-dd text.
        /// </summary>
        public string date;

        /// <summary>
        /// Serialized as a data element of this same type. The constructor never sets it, and
        /// XmlSerializer omits it while it is null.
        /// </summary>
        [XmlElement("data")]
        public RequestGetDispotimeReportPersonDetails m_personlistDetailsData
        {
            get;
            set;
        }

        public RequestGetDispotimeReportPersonDetails(DateTime d)
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS;
            // Sets a fixed customer name literal on this request.
            RequestCustomerName = "examplecustomer";
            date = d.ToString("yyyy-MM-dd");
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeReportPersonDetails));
        }

        public RequestGetDispotimeReportPersonDetails() { }

        /// <summary>
        /// Must stay in step with RequestSetDispoTimeConfirmationReport.SetOfflineData, which
        /// builds the name of the file it edits from the same prefix and a yyyy-MM-dd date.
        /// </summary>
        public string GetOfflineFilename()
        {
            return "RequestGetDispotimeReportPersonDetails_" + date + ".xml";
        }

        public bool SupportsOfflineGetResponse()
        {
            return false;
        }

        public bool SupportsOfflineGetResponseXml()
        {
            return true;
        }

        public bool SupportsOfflineSet()
        {
            return false;
        }

        public Task SetOfflineData()
        {
            throw new NotSupportedException();
        }
    }
}
