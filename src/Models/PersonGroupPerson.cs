/*
 * One member of a person group, read from the guid, id, name and scheduled elements.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class PersonGroupPerson
    {
        [XmlElement("guid")]
        public string guid { get; set; }

        [XmlElement("id")]
        public int id { get; set; }

        [XmlElement("name")]
        public string name { get; set; }

        [XmlElement("scheduled")]
        public string scheduled { get; set; }
    }
}
