/*
 * Requests report person details over a date range for a calendar view, filtered by a keys string
 * passed through unchanged. It has no offline support.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispotimeReportPersonDetails4Calendar : Request
    {
        /// <summary>
        /// Typed as the single-day request class and serialized as data. No code here assigns it,
        /// so it stays out of the XML while null.
        /// </summary>
        [XmlElement("data")]
        public RequestGetDispotimeReportPersonDetails m_personlistDetailsData
        {
            get;
            set;
        }

        public string datefrom
        {
            get;set;
        }

        public string dateto
        {
            get;set;
        }

        public string keys
        {
            get;set;
        }

        public RequestGetDispotimeReportPersonDetails4Calendar(DateTime dFrom, DateTime dTo,string keys)
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS4CALENDAR;

            datefrom = dFrom.ToString("yyyy-MM-dd");
            dateto = dTo.ToString("yyyy-MM-dd");
            this.keys = keys;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeReportPersonDetails4Calendar));
        }

        /// <summary>
        /// Also sets the request type and serializer, so an instance created without arguments
        /// already has both.
        /// </summary>
        public RequestGetDispotimeReportPersonDetails4Calendar()
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS4CALENDAR;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispotimeReportPersonDetails4Calendar));
        }
    }
}
