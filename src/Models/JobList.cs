/*
 * Wraps the job list under the XML root "data" and offers three filtered views of it. Each view
 * builds a new List on every read from the same Job references, so adding to or removing from a
 * view does not change Jobs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(Job))]
    [XmlRoot("data")]
    [Serializable]
    public class JobList
    {
        [XmlArray("joblist")]
        [XmlArrayItem("job")]
        public List<Job> Jobs { get; set; }

        /// <summary>
        /// Jobs must be non-null. Keeps only the jobs whose ispresence is exactly 1.
        /// </summary>
        public List<Job> JobsPresence
        {
            get
            {
                List<Job> TheReturn = new List<Job>();
                foreach (var TheJob in Jobs)
                {
                    if (TheJob.ispresence == 1) TheReturn.Add(TheJob);
                }
                return TheReturn;
            }
        }
        
        /// <summary>
        /// This is the complement of JobsPresence: every job whose ispresence is anything but 1,
        /// including 0.
        /// </summary>
        public List<Job> JobsWork
        {
            get
            {
                List<Job> TheReturn = new List<Job>();
                foreach (var TheJob in Jobs)
                {
                    if (TheJob.ispresence != 1) TheReturn.Add(TheJob);
                }
                return TheReturn;
            }
        }

        /// <summary>
        /// Narrows JobsWork further by also dropping jobs whose isinternal is 1.
        /// </summary>
        public List<Job> JobsWorkClient
        {
            get
            {
                List<Job> TheReturn = new List<Job>();
                foreach (var TheJob in Jobs)
                {
                    if ((TheJob.ispresence != 1) && (TheJob.isinternal != 1)) TheReturn.Add(TheJob);
                }
                return TheReturn;
            }
        }
    }
}
