/*
 * Sends an away time span with a category and a free-text description. The dates go out as
 * yyyy-MM-dd text, and the category and text are sent unchanged.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestSetAwayTimes : Request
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

        public string category
        {
            get;
            set;
        }

        public string description
        {
            get;
            set;
        }

        public RequestSetAwayTimes(DateTime d1, DateTime d2, string cat, string txt)
        {
            RequestType = RequestTypes.SET_CYDARA_AWAYTIMES;
            date1 = d1.ToString("yyyy-MM-dd");
            date2 = d2.ToString("yyyy-MM-dd");
            category = cat;
            description = txt;
            serializerRequest = new XmlSerializer(typeof(RequestSetAwayTimes));
        }

        /// <summary>
        /// Sets nothing, so an instance built this way has no request type or serializer.
        /// </summary>
        public RequestSetAwayTimes() {}
    }
}
