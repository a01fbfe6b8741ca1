/*
 * Deserializes the logged-in user's id, user type and default database key from an XML document
 * rooted at data.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    public class CurrentUser
    {
        public int userid { get; set; }
        public string usertype { get; set; }
        public string defaultdatabasekey { get; set; }
        public CurrentUser() { }
    }
}
