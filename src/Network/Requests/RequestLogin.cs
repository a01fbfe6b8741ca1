/*
 * Builds the login request from a stored person. It copies the username, ValviVexID and client
 * code into a new Person, and puts the password passed through Crypto.Decrypt into the data
 * element. Offline, it supports a cached response object rather than raw XML, under the fixed name
 * Login.xml.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;
using System.Threading.Tasks;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestLogin : Request, IRequestOfflineCapable
    {
        [XmlElement("data")]
        public Person m_user { 
            get;
            set;
        }

        public RequestLogin() { }
        public RequestLogin(Person u) {
            RequestType = RequestTypes.LOGIN;
            // A fresh Person is built, so setting the decrypted password below leaves the caller's
            // object unchanged.
            m_user = new Person(u.Username,u.ValviVexID);
            m_user.ClientCode = u.ClientCode;
            m_user.Password = Crypto.Decrypt(u.Password, "<crypto-key>");
            serializerRequest = new XmlSerializer(typeof(RequestLogin));
        }

        public string GetOfflineFilename()
        {
            return "Login.xml";
        }

        public bool SupportsOfflineGetResponse()
        {
            return true;
        }

        public bool SupportsOfflineGetResponseXml()
        {
            return false;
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
