/*
 * Serializes a signed report confirmation under a data root: signer name, staff signature,
 * signature date and free-text info, together with the person detail entries it covers.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    public class ConfirmationReport
    {
        [XmlElement("guid")]
        public string Guid { get; set; }

        [XmlElement("signaturename")]
        public string SignatureName { get; set; }

        [XmlElement("specialinfo")]
        public string SpecialInfo { get; set; }

        [XmlElement("signature")]
        public string Signature { get; set; }

        [XmlElement("signaturestaff")]
        public string SignatureStaff { get; set; }

        /// <summary>
        /// As a DateTime, XmlSerializer writes and reads this in xs:dateTime form rather than as a
        /// display string.
        /// </summary>
        [XmlElement("signaturedate")]
        public DateTime SignatureDate { get; set; }

        [XmlArray("ReportPersonDetailsList")]
        [XmlArrayItem("ReportPersonDetails")]
        public ObservableCollection<ReportPersonDetail> ReportPersonDetails { get; set; }


        public ConfirmationReport()
        { }

    }

}
