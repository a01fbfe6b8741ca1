/*
 * Requests the confirmation report for one signature id. Its XML response may come from the cache
 * file ConfirmationReport_<signatureid>.xml. That is the same name
 * RequestSetDispoTimeConfirmationReport uses when it saves a report offline, so a report saved
 * offline can be read back by this request.
 */
using System;
using System.Xml.Serialization;
using CYDARA.Models;
using System.Threading.Tasks;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispotimeConfirmationReport : Request, IRequestOfflineCapable
    {
        public string signatureid
        {
            get;
            set;
        }

        public RequestGetDispotimeConfirmationReport(string signatureid)
        {
            this.signatureid = signatureid;
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_CONFIRMATIONREPORT;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeConfirmationReport));
        }

        public RequestGetDispotimeConfirmationReport() { }

        /// <summary>
        /// With a null signatureid the concatenation yields ConfirmationReport_.xml.
        /// </summary>
        public string GetOfflineFilename()
        {
            return "ConfirmationReport_" + signatureid + ".xml";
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
