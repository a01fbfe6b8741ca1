/*
 * Requests the detail types for a dispo time entry of one job on one date, in a given mode, with a
 * list of types to disable. Its raw XML response can be read from a cache file named from the date
 * and the mode. Entries are therefore keyed by date and mode, but not by job id or disabletypes.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;
using System.Threading.Tasks;
using CYDARA.Storage;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestGetDispoTimeDetailTypes : Request, IRequestOfflineCapable
    {
        public long jobid
        {
            get;
            set;
        }

        public string date
        {
            get;
            set;
        }

        public string mode
        {
            get;
            set;
        }

        public string disabletypes
        {
            get;
            set;
        }

        public RequestGetDispoTimeDetailTypes(long jobid, DateTime date, string mode, string disabletypes)
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_DETAILTYPES;
            this.jobid = jobid;
            // Stored as yyyy-MM-dd text, so the value can go straight into the cache file name.
            this.date = date.ToString("yyyy-MM-dd");
            this.mode = mode;
            this.disabletypes = disabletypes;
            serializerRequest = new XmlSerializer(typeof(RequestGetDispoTimeDetailTypes));
        }

        /// <summary>
        /// Leaves every field, RequestType and the serializer unset.
        /// </summary>
        public RequestGetDispoTimeDetailTypes() { }

        /// <summary>
        /// Only the modes START and INSERT_WIZARD_WORKTIME appear in the name. Any other mode,
        /// including null, gives an empty segment. Example: mode START gives
        /// RequestGetDispoTimeDetailTypes_&lt;date&gt;_START.xml, while any other mode gives
        /// RequestGetDispoTimeDetailTypes_&lt;date&gt;_.xml.
        /// </summary>
        public string GetOfflineFilename()
        {
            string str_Typemode = "";
            switch (mode)
            {
                case "START":
                    str_Typemode = "START";
                    break;
                case "INSERT_WIZARD_WORKTIME":
                    str_Typemode = "INSERT_WIZARD_WORKTIME";
                    break;
                default:
                    str_Typemode = "";
                    break;
            }
            return "RequestGetDispoTimeDetailTypes_" + date.ToString() + "_" + str_Typemode + ".xml";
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
