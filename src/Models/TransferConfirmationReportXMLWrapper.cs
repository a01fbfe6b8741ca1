using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    /// <summary>
    /// this is the wrapper object for TransferConfirmationReport for the creation of xml str
    /// PLEASE USE THIS CLASS ONLY TO INSTANTANIATE FINAL REQUEST OBJECTS
    /// we do this due to a special xml scheme that requires <root><root>...</root></root>
    /// </summary>
    public class TransferConfirmationReportXMLWrapper
    {
        /// <summary>
        /// The report is serialized as a confirmationreport element inside the wrapper's own root
        /// element, which gives the nested root layout the server expects.
        /// </summary>
        [XmlElement("confirmationreport")]
        public TransferConfirmationReport m_report { get; set; }
        public TransferConfirmationReportXMLWrapper()
        {
            //empty constructor
        }
    }
}
