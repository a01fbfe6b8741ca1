/*
 * Carries a list of jobs under root "data" with array element "joblistfuture", which keeps it
 * apart from the "joblist" used by JobList.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(Job))]
    [XmlRoot("data")]
    [Serializable]
    public class JobListFutureData
    {
        [XmlArray("joblistfuture")]
        [XmlArrayItem("job")]
        public List<Job> Jobs { get; set; }
    }
}
