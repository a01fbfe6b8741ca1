/*
 * Carries a list of schedule due dates under root "data" with array "scheduleduedates".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ScheduleDueDate))]
    [XmlRoot("data")]
    [Serializable]
    public class ScheduleDueDateList
    {
        [XmlArray("scheduleduedates")]
        [XmlArrayItem("scheduleduedate")]
        public List<ScheduleDueDate> ScheduleDueDates { get; set; }

    }
}
