/*
 * Describes one part of a job position, with its part numbers, description and error details, and
 * builds a display name from them.
 */
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ErrorDetail))]
    [XmlRoot("part")]
    [Serializable]
    public class JobPositionPart
    {
        public string guid { get; set; }
        public string partnumber1 { get; set; }
        public string partnumber2 { get; set; }
        public string description { get; set; }

        [XmlArray("errordetails")]
        [XmlArrayItem("errordetail")]
        public List<ErrorDetail> errordetails { get; set; }

        /// <summary>
        /// partnumber1, partnumber2 and description must be non-null. Example: "A" and "B" with
        /// description "D" give "A - B (D)". With both numbers blank, the result is "Keine
        /// Teilenummer (D)".
        /// </summary>
        public string displayname
        {
            get
            {
                string TheReturn = partnumber1.Trim();
                if (partnumber2.Trim() != "")
                {
                    if (TheReturn != "") TheReturn += " - ";
                    TheReturn += partnumber2.Trim();
                }
                if (TheReturn == "")
                    TheReturn = "Keine Teilenummer";
                if (description.Trim() != "")
                {
                    TheReturn += " ("+description.Trim()+")";
                }

                return TheReturn;
            }
        }

        /// <summary>
        /// XmlSerializer uses this constructor, which leaves errordetails null.
        /// </summary>
        public JobPositionPart() { }

        /// <summary>
        /// description and errordetails stay null, so displayname needs description set before it
        /// is read.
        /// </summary>
        public JobPositionPart(string guid, string partNumber1, string partNumber2)
        {
            this.guid = guid;
            this.partnumber1 = partNumber1;
            this.partnumber2 = partNumber2;
        }
    }
}
