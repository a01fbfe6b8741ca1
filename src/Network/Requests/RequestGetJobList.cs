/*
 * Requests the job list for one date with five filter values sent as integers: four booleans
 * turned into 0 or 1, and a job id filter that defaults to 0. Its raw XML response may be read
 * from cache, keyed by the date and every filter value.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetJobList : Request, IRequestOfflineCapable
    {
        public string currentdate
        {
            get;
            set;
        }
        public int isonlyscheduled
        {
            get;
            set;
        }
        public int iswithscheduleinfo
        {
            get;
            set;
        }
        public int iswithparts
        {
            get; set;
        }
        public int isonlywithparts
        {
            get; set;
        }
        public int filterjobid
        {
            get; set;
        }

        /// <summary>
        /// Only the date and the with-schedule-info flag are required, and the rest default to
        /// false and 0. Example: new RequestGetJobList(d, true) sets iswithscheduleinfo to 1 and
        /// the other four values to 0. isWithScheduleInfo comes before isOnlyScheduled in the
        /// parameters but after it in the cache key.
        /// </summary>
        public RequestGetJobList(DateTime d,bool isWithScheduleInfo,bool isOnlyScheduled = false, bool isWithParts = false, bool isOnlyWithParts = false, int filterJobId = 0)
        {
            currentdate = d.ToString("yyyy-MM-dd");
            isonlyscheduled = isOnlyScheduled ? 1 : 0;
            iswithscheduleinfo = isWithScheduleInfo ? 1 : 0;
            iswithparts = isWithParts ? 1 : 0;
            isonlywithparts = isOnlyWithParts ? 1 : 0;
            filterjobid = filterJobId;
            RequestType = RequestTypes.GET_CYDARA_JOBLIST;
            serializerRequest = new XmlSerializer(typeof(RequestGetJobList));
        }

        /// <summary>
        /// Sets nothing, including RequestType and the serializer.
        /// </summary>
        public RequestGetJobList() { }

        public string GetOfflineFilename()
        {
            // Every filter flag is part of the key, so each flag set has its own cache file.
            // Example: "2024-03-05_0_1_0_0_0".
            string cacheKey = currentdate + "_" + isonlyscheduled.ToString() + "_" + iswithscheduleinfo.ToString() + "_" + iswithparts.ToString() + "_" + isonlywithparts.ToString() + "_" + filterjobid.ToString();
            return "RequestGetJobList_" + cacheKey + ".xml";
        }

        public bool SupportsOfflineGetResponse()
        {
            return false;
        }

        public bool SupportsOfflineGetResponseXml()
        {
            return true;
        }

        public bool SupportsOfflineSet()
        {
            return false;
        }

        public Task SetOfflineData()
        {
            throw new NotSupportedException();
        }
    }
}
