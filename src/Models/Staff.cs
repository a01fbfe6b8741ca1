/*
 * A staff entry of a job with guid, id and name mapped to XML elements.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class Staff
    {
        [XmlElement("guid")]
        public string guid { get; set; }

        /// <summary>
        /// Kept as string here, while PersonGroupPerson.id is an int.
        /// </summary>
        [XmlElement("id")]
        public string id { get; set; }

        [XmlElement("staffname")]
        public string staffname { get; set; }
    }
}
