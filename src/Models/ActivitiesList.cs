/*
 * Maps XML with a data root and an activitieslist of activity elements onto Activity objects,
 * which add read-only display strings derived from their raw fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("data")]
    [XmlInclude(typeof(Activity))]
    public class ActivitiesList
    {
        [XmlArray("activitieslist")]
        [XmlArrayItem("activity")]
        public List<Activity> Activities { get; set; }

        public ActivitiesList()
        { }

    }
    [Serializable]
    [XmlRoot("activity")]
    public class Activity
    {
        public long id { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        /// <summary>
        /// Turns both HTML break forms and newlines into spaces, then one pass collapses double
        /// spaces; for example "a&lt;br /&gt;" plus a newline plus "b" gives "a b". A null text
        /// throws.
        /// </summary>
        public string textline { get { return text.Replace("<br />"," ").Replace("\n"," ").Replace("<br/>", " ").Replace("  ", " "); } }
        public string date1 { get; set; }
        public int activitytype { get; set; }
        /// <summary>
        /// Type 1 reads Notiz, and every other value, including 0, reads Termin.
        /// </summary>
        public string activitytypereadable { get { switch (activitytype) { case 1: return "Notiz"; } return "Termin"; } }
        /// <summary>
        /// Parses date1 with the current culture and puts two spaces between date and time; an
        /// empty or unparseable date1 throws.
        /// </summary>
        public string date1readable { get { return DateTime.Parse(date1).ToString("dd.MM.yyyy  HH:mm"); } }

        public Activity()
        { }

    }
}
