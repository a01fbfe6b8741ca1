/*
 * Requests the persons on the dispo time report. Two flags, sent as 0 or 1, limit the list to
 * presence or non-presence entries. Neither constructor sets the date field.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispotimeReportPersons : Request
    {
        public string date;

        public int ispresenceonly;

        public int isnonpresenceonly;

        /// <summary>
        /// A data element of this same type that is never assigned here, so it stays out of the XML
        /// while null.
        /// </summary>
        [XmlElement("data")]
        public RequestGetDispotimeReportPersons m_personlistData
        {
            get;
            set;
        }

        /// <summary>
        /// Sets nothing, including RequestType and the serializer.
        /// </summary>
        public RequestGetDispotimeReportPersons() { }
        public RequestGetDispotimeReportPersons(bool ispresence, bool isnonpresence)
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORTPERSONS;
            RequestCustomerName = "examplecustomer";
            ispresenceonly = ispresence ? 1 : 0;
            isnonpresenceonly = isnonpresence ? 1 : 0;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeReportPersons));
        }
    }
}
