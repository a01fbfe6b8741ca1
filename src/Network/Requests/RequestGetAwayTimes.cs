/*
 * Carries a date range for fetching away times. Both dates are written as yyyy-MM-dd text, so the
 * XML holds no time of day.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetAwayTimes : Request
    {
        public string date1
        {
            get;
            set;
        }

        public string date2
        {
            get;
            set;
        }

        public RequestGetAwayTimes(DateTime d1, DateTime d2)
        {
            date1 = d1.ToString("yyyy-MM-dd");
            date2 = d2.ToString("yyyy-MM-dd");
            RequestType = RequestTypes.GET_CYDARA_AWAYTIMES;
            serializerRequest = new XmlSerializer(typeof(RequestGetAwayTimes));
        }

        /// <summary>
        /// Sets neither RequestType nor the serializer. Only the two-date constructor fills them.
        /// </summary>
        public RequestGetAwayTimes() { }
    }
}
