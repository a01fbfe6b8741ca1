/*
 * A report for one job, date and shift, with per-part counts and a total of the checked count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ReportPart))]
    [XmlRoot("data")]
    [Serializable]
    public class Report
    {
        public int jobid { get; set; }

        public string date { get; set; }

        public int shift { get; set; }

        /// <summary>
        /// A public field rather than a property, but XmlSerializer handles it the same way.
        /// </summary>
        [XmlArray("parts")]
        [XmlArrayItem("part")]
        public List<ReportPart> Parts;

        public int CountChecked
        {
            get
            {
                // Parts must be non-null. An empty list gives 0, and parts with counts 3 and 4
                // give 7.
                int TheReturn = 0;

                foreach (ReportPart TheReportPart in Parts)
                {
                    TheReturn += TheReportPart.count_checked;
                }

                return TheReturn;
            }
        }
    }
}
