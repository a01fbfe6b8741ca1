/*
 * Login data for a person, mapped to lowercase XML elements, plus a numeric identifier.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class Person
    {
        [XmlElement("username")]
        public string Username { get; set; }

        [XmlElement("password")]
        public string Password { get; set; }

        [XmlElement("clientcode")]
        public string ClientCode { get; set; }

        /// <summary>
        /// Has no XmlElement attribute, so XmlSerializer names its element after the property.
        /// </summary>
        public int ValviVexID { get; set; }

        public Person(string username, int valviVexID)
        {
            Username = username;
            ValviVexID = valviVexID;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public Person() { }
    }
}
