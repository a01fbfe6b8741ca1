/*
 * Requests the dispo time report for one job, date and shift. The shift is sent as a number and
 * the date as yyyy-MM-dd text.
 */
using System;
using CYDARA.Models;
using System.Xml.Serialization;

namespace CYDARA.Network.Requests
{
    [Serializable]
    [XmlRoot("request")]
    public class RequestReport : Request
    {
        public int jobid {
            get;
            set;
        }
        public int shift {
            get;
            set;
        }
        public string date
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves RequestType and the serializer unset.
        /// </summary>
        public RequestReport()
        {}

        public RequestReport(int jobid, DateTime date, Shift.Shifts s)
        {
            RequestType = RequestTypes.GET_CYDARA_DISPOTIME_REPORT;
            this.jobid = jobid;
            // Maps the shift to a bit value: EARLY gives 1, LATE gives 2 and NIGHT gives 4. Any
            // other value gives 7, the sum of all three.
            switch (s)
            {
                case Shift.Shifts.EARLY:
                    shift = 1;
                    break;
                case Shift.Shifts.LATE:
                    shift = 2;
                    break;
                case Shift.Shifts.NIGHT:
                    shift = 4;
                    break;
                default:
                    shift = 7;
                    break;
            }
            this.date = date.ToString("yyyy-MM-dd");
            serializerRequest = new XmlSerializer(typeof(RequestReport));
        }
    }
}
