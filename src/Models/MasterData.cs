/*
 * Carries a job list under root "data" with array "joblist", the same names that JobList uses, so
 * one XML document fits either class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(Job))]
    [XmlRoot("data")]
    [Serializable]
    public class MasterData
    {
        /// <summary>
        /// Element names come from the XmlArray and XmlArrayItem attributes, not from the property
        /// name.
        /// </summary>
        [XmlArray("joblist")]
        [XmlArrayItem("job")]
        public List<Job> JobList { get; set; }
    }
}
