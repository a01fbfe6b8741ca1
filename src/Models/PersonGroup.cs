/*
 * A person group with its name, an item name, two flag strings kept as text, and its member
 * persons, all mapped to XML elements.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    public class PersonGroup
    {
        [XmlElement("guid")]
        public string Guid { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("ccmitemname")]
        public string CcmItemName { get; set; }

        /// <summary>
        /// Kept as string, so any flag value comes through exactly as written in the XML.
        /// </summary>
        [XmlElement("suppressworktimeinreports")]
        public string SuppressWorktimeInReports { get; set; }

        [XmlElement("showalways")]
        public string ShowAlways { get; set; }

        [XmlArray("persongrouppersons")]
        [XmlArrayItem("persongroupperson")]
        public ObservableCollection<PersonGroupPerson> PersonGroupPersonList { get; set; }

        /// <summary>
        /// CcmItemName must be non-null. Example: Name "G" and CcmItemName "C" give "G (C)", and a
        /// blank CcmItemName gives just "G".
        /// </summary>
        public string NameAndCcmName {
            get
            {
                string TheReturn = Name;
                if (CcmItemName.Trim() != "")
                {
                    TheReturn += " (" + CcmItemName + ")";
                }
                return TheReturn;
            }
        }
    }
}
