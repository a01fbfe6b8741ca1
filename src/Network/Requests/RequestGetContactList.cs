/*
 * Requests a contact list filtered by a contactids string, which is passed through as given.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetContactList : Request
    {
        public string contactids
        {
            get;
            set;
        }

        public RequestGetContactList(string contactids)
        {
           RequestType = RequestTypes.GET_CYDARA_CONTACTLIST;
           this.contactids = contactids;
           serializerRequest = new XmlSerializer(typeof(RequestGetContactList));
        }

        /// <summary>
        /// Sends an empty contactids string instead of null, so XmlSerializer still writes the
        /// element, empty, rather than omitting it.
        /// </summary>
        public RequestGetContactList()
        {
            RequestType = RequestTypes.GET_CYDARA_CONTACTLIST;
            contactids = "";
            serializerRequest = new XmlSerializer(typeof(RequestGetContactList));
        }
    }
}
