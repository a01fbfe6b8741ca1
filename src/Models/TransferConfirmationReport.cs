/*
 * Turns a ConfirmationReport into an XML-serializable form for requests. It keeps the signature
 * fields and a formatted signature date, and lists only the guids of the attached
 * ReportPersonDetails instead of the full objects. The parameterless constructor lets
 * XmlSerializer create instances.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlType("confirmationreport")]
    [XmlInclude(typeof(ConfirmationReport))]
    /// <summary>
    /// the original Dispo-App does NOT send the whole ConfirmationReport object
    /// OR only relatevant data. Use the present class to instantiate and transform 
    /// the ConfirmationReport object inside a client-request
    /// </summary>
    public class TransferConfirmationReport
    {
        public string guid { get; set; }
        [XmlElement("signature_date")]
        public string SignatureDate { get; set; }
        [XmlElement("isdeleted")]
        public int IsDeleted { get; set; }
        [XmlElement("signature_data")]
        public string Signature { get; set; }
        [XmlElement("signature_data_staff")]
        public string SignatureStaff { get; set; }
        [XmlElement("signature_name")]
        public string SignatureName { get; set; }
        [XmlElement("specialinfo")]
        public string SpecialInfo { get; set; }
        /// <summary>
        /// Serialized as a reportpersondetails element with one reportpersondetailsguid child per
        /// guid.
        /// </summary>
        [XmlArray("reportpersondetails")]
        [XmlArrayItem("reportpersondetailsguid")]
        public List<string> reportPersonDetailGuidList { get; set; }

        public TransferConfirmationReport(ConfirmationReport dr)
        {
            // A fresh guid is generated only when the report's Guid is null. An empty string is
            // passed through unchanged.
            this.guid = dr.Guid == null ? Guid.NewGuid().ToString() : dr.Guid ;
            this.Signature = dr.Signature;
            this.SignatureStaff = dr.SignatureStaff;
            this.SignatureName = dr.SignatureName;
            this.SpecialInfo = dr.SpecialInfo;
            // Format gives a four-digit year, two-digit month and day, and 24-hour time with
            // seconds.
            this.SignatureDate = dr.SignatureDate.ToString("yyyy-MM-dd HH:mm:ss");
            this.reportPersonDetailGuidList = new List<string>();
            // This constructor always marks the report as not deleted.
            this.IsDeleted = 0;
            // Guids keep the order of dr.ReportPersonDetails. An entry with a null guid adds a
            // null item.
            foreach(ReportPersonDetail _rp in dr.ReportPersonDetails)
            {
                this.reportPersonDetailGuidList.Add(_rp.guid);
            }
            this.reportPersonDetailGuidList = reportPersonDetailGuidList;
        }

        public TransferConfirmationReport()
        {
            //empty constructor
        }
    }
}
