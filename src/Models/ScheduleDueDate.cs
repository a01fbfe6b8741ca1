/*
 * A due date from the schedule with its date range, job, item, client, location and related guids,
 * plus the date in day.month.year form.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [Serializable]
    [XmlRoot("scheduleduedate")]
    public class ScheduleDueDate
    {
        public string date { get; set; }
        public string datefrom { get; set; }
        public string dateto { get; set; }
        public string jobnumber { get; set; }
        public int jobid { get; set; }
        public string ccmitemname { get; set; }
        public string name { get; set; }
        public string clientname { get; set; }
        public string locationname { get; set; }
        public string identkey { get; set; }
        public string persongroupguid { get; set; }
        public string ccmitemguid { get; set; }
        public string type { get; set; }

        public string datereadable
        {
            get
            {
                // DateTime.Parse follows the current culture and throws on a null or unparsable
                // date, and the result is written as day.month.four-digit year.
                return DateTime.Parse(date).ToString("dd.MM.yyyy");
            }
        }

    }
}
