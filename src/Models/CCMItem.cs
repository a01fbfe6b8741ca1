/*
 * XML shapes for an item read from a data root: its ccmitemguid plus a properties list of property
 * elements, each a key, value and name as strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(CCMItemProperty))]

    public class CCMItem
    {
        public string ccmitemguid { get; set; }

        /// <summary>
        /// Properties is a public field rather than a property; XmlSerializer maps public fields as
        /// well.
        /// </summary>
        [XmlArray("properties")]
        [XmlArrayItem("property")]
        public List<CCMItemProperty> Properties;

        public CCMItem()
        { }
    }


    [Serializable]
    [XmlRoot("property")]
    public class CCMItemProperty
    {
        public string propertykey { get; set; }
        public string propertyvalue { get; set; }
        public string propertyname { get; set; }

        public CCMItemProperty()
        { }
    }
}
