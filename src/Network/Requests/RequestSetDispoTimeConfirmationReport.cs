/*
 * Wraps a TransferConfirmationReport for sending. Offline it supports only a save, not a read.
 * SetOfflineData parses the request's own serialized XML and writes ConfirmationReport_<guid>.xml
 * with the signature fields. It then rewrites the current day's report person details file so each
 * listed detail points to the new signature and is marked confirmed and dirty. Finally it deletes
 * the cache files of signatures those details referenced before.
 */
using System;
using System.Xml.Serialization;
using CYDARA.Models;
using System.Threading.Tasks;
using CYDARA.Storage;
using System.Xml;
using System.Collections.Generic;


namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestSetDispoTimeConfirmationReport : Request, IRequestOfflineCapable
    {
        [XmlElement("request_xml")]
        public TransferConfirmationReportXMLWrapper m_report
        {
            get;set;
        }

        public RequestSetDispoTimeConfirmationReport(){}

        public RequestSetDispoTimeConfirmationReport(TransferConfirmationReport tr)
        {
            RequestType = RequestTypes.SET_CYDARA_DISPOTIME_CONFIRMATIONREPORT;
            // Wrapping makes the report serialize under request_xml. SetOfflineData reads it back
            // through paths starting at request/request_xml/confirmationreport.
            m_report = new TransferConfirmationReportXMLWrapper();
            m_report.m_report = tr;
            serializerRequest = new XmlSerializer(typeof(RequestSetDispoTimeConfirmationReport));
        }

        /// <summary>
        /// There is no offline read for this request, so asking for a file name throws.
        /// </summary>
        public string GetOfflineFilename()
        {
            throw new NotSupportedException();
        }

        public bool SupportsOfflineGetResponse()
        {
            return false;
        }

        public bool SupportsOfflineGetResponseXml()
        {
            return false;
        }

        public bool SupportsOfflineSet()
        {
            return true;
        }

        public async Task SetOfflineData()
        {
            XmlDocument xmld = new XmlDocument();
            // Xml is the request's serialized form. The guid node must exist, because its
            // InnerText is read directly; the other four fields fall back to empty through
            // GetXmlText.
            xmld.LoadXml(Xml);
            string signatureguid = xmld.SelectSingleNode("request/request_xml/confirmationreport/guid").InnerText;
            string signature_data = GetXmlText(xmld.SelectSingleNode("request/request_xml/confirmationreport/signature_data"),"");
            string signature_data_staff = GetXmlText(xmld.SelectSingleNode("request/request_xml/confirmationreport/signature_data_staff"), "");
            string signature_name = GetXmlText(xmld.SelectSingleNode("request/request_xml/confirmationreport/signature_name"),"");
            string specialinfo = GetXmlText(xmld.SelectSingleNode("request/request_xml/confirmationreport/specialinfo"), "");

            XmlDocument xmldoc_sig = new XmlDocument();
            // Builds the cached report under a data root. Some element names differ from the
            // request's: signature_name becomes signaturename, and signature_data becomes
            // signature.
            xmldoc_sig.LoadXml("<data></data>");
            XmlNode xml_data = xmldoc_sig.SelectSingleNode("data");
            AddXmlElement(xmldoc_sig, xml_data, "guid", signatureguid);
            AddXmlElement(xmldoc_sig, xml_data, "signaturename", signature_name);
            AddXmlElement(xmldoc_sig, xml_data, "specialinfo", specialinfo);
            AddXmlElement(xmldoc_sig, xml_data, "signature", signature_data);
            AddXmlElement(xmldoc_sig, xml_data, "signaturestaff", signature_data_staff);

            // Both flags are written as 1 on the new report. The detail entries below get
            // cache_isdirty, but not cache_isnew.
            AddXmlElement(xmldoc_sig, xml_data, "cache_isdirty", "1");
            AddXmlElement(xmldoc_sig, xml_data, "cache_isnew", "1");

            // Uses the app's current date, not a date from the report, so only that day's details
            // file is updated. The name matches
            // RequestGetDispotimeReportPersonDetails.GetOfflineFilename.
            string filename_rpd = "RequestGetDispotimeReportPersonDetails_" + ((App)Xamarin.Forms.Application.Current).Data.CurrentDate.ToString("yyyy-MM-dd") + ".xml";
            // Read before the report file is written: if this day's file is not cached, the save
            // fails here with nothing written.
            XmlDocument xmldoc_rpd = await OfflineModeController.GetCachedData(filename_rpd);

            await OfflineModeController.SetCachedData("ConfirmationReport_" + signatureguid + ".xml", xmldoc_sig);

            // Collects the distinct, non-empty signature guids that the matched details held
            // before. Their files are deleted only after the updated details file has been saved.
            List<string> oldsigguids = new List<string>();
            foreach(XmlNode xnd in xmld.SelectNodes("request/request_xml/confirmationreport/reportpersondetails/reportpersondetailsguid"))
            {
                string rpdguid = xnd.InnerText;
                // Each listed guid selects detail entries by their guid child. A guid with no
                // match changes nothing.
                foreach(XmlNode xml_rpd in xmldoc_rpd.SelectNodes("data/reportpersonsdetails/reportpersondetail[guid='"+rpdguid+"']"))
                {
                    // Example: details A and B both had signature S1 and detail C had none. S1 is
                    // added once and C's empty value is skipped.
                    string oldsigguid = xml_rpd.SelectSingleNode("signatureguid").InnerText;
                    if(oldsigguid!="" && !oldsigguids.Contains(oldsigguid))
                        oldsigguids.Add(oldsigguid);

                    xml_rpd.SelectSingleNode("signatureguid").InnerText = signatureguid;
                    xml_rpd.SelectSingleNode("isconfirmed").InnerText = "1";

                    // Adds the dirty flag when the cached entry has none and otherwise overwrites
                    // it, so every touched detail ends with cache_isdirty set to 1.
                    XmlNode xml_isdirty = xml_rpd.SelectSingleNode("cache_isdirty");
                    if (xml_isdirty == null)
                    {
                        AddXmlElement(xmldoc_rpd, xml_rpd, "cache_isdirty", "1");
                    }
                    else
                    {
                        xml_isdirty.InnerText = "1";
                    }
                }
            }

            await OfflineModeController.SetCachedData(filename_rpd, xmldoc_rpd);

            foreach(string oldsigguid in oldsigguids)
            {
                string filetodelete = "ConfirmationReport_" + oldsigguid + ".xml";
                await OfflineModeController.DeleteCacheFile(filetodelete);
            }
        }
    }
}
