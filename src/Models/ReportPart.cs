/*
 * One part's result within a report: part identity, shift, time range, check counts, error
 * details, check instructions and tracking fields. Display getters turn the failure count into a
 * colour and the shift into a long or one-letter name. The constructor with arguments creates a
 * new guid and a Shift object, while the parameterless one, used by XmlSerializer, leaves shift
 * null until the XML supplies it.
 */
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ErrorDetail))]
    [XmlInclude(typeof(CheckInstruction))]
    [XmlInclude(typeof(Shift))]
    [XmlRoot("part")]
    [Serializable]
    public class ReportPart
    {
        public string guid { get; set; }

        public string partguid { get; set; }

        public string partnumber1 { get; set; }

        public string partnumber2 { get; set; }

        public string description { get; set; }

        /// <summary>
        /// ShiftName and ShiftNameShort dereference this, so it must be set before they are read.
        /// </summary>
        public Shift shift { get; set; }

        public string datestart { get; set; }

        public string dateend { get; set; }

        public int count_checked { get; set; }

        public int count_ok { get; set; }

        public int count_notok { get; set; }

        public int count_reworked { get; set; }

        public int count_reworked_ok { get; set; }

        public int count_failed { get; set; }

        [XmlArray("errordetails")]
        [XmlArrayItem("errordetail")]
        public List<ErrorDetail> ErrorDetails { get; set; }

        [XmlArray("checkinstructions")]
        [XmlArrayItem("checkinstruction")]
        public List<CheckInstruction> CheckInstructions { get; set; }

        public string partstatuscolor {
            get
            {
                // Any count_failed above 0 gives "#ff9999". Zero or a negative count gives
                // "#99ff99".
                if (count_failed > 0)
                    return "#ff9999";
                else
                    return "#99ff99";
            }
        }

        public string ShiftName
        {
            get
            {
                // Inherits Shift.DisplayName's behaviour, including the exception that ShiftValue
                // throws for an unknown stored number.
                return shift.DisplayName;
            }
        }

        public string ShiftNameShort
        {
            get
            {
                // EARLY, LATE and NIGHT map to "F", "S" and "N".
                switch (shift.ShiftValue)
                {
                    case Shift.Shifts.EARLY:
                        return "F";
                    case Shift.Shifts.LATE:
                        return "S";
                    case Shift.Shifts.NIGHT:
                        return "N";
                    default:
                        return "U";
                }
            }
        }

        public int id { get; set; } = 0;
        /// <summary>
        /// These tracking fields start as "" so they are never null on a new instance.
        /// </summary>
        public string part_containernumber { get; set; } = "";
        public string part_serialnumber { get; set; } = "";
        public string part_chargenumber { get; set; } = "";
        public string part_deliverynumber { get; set; } = "";
        public string part_notes { get; set; } = "";

        /// <summary>
        /// XmlSerializer needs this constructor. It leaves shift, ErrorDetails and
        /// CheckInstructions null.
        /// </summary>
        public ReportPart()
        {
            
        }

        /// <summary>
        /// description and the counts are not set here, so they stay at null and 0.
        /// </summary>
        public ReportPart(string partGuid, string partNumber1, string partNumber2, Shift.Shifts shift)
        {
            // Each construction gets a new guid of its own, separate from partguid, which refers
            // to the part.
            guid = System.Guid.NewGuid().ToString();
            partguid = partGuid;
            partnumber1 = partNumber1;
            partnumber2 = partNumber2;
            // Any value other than EARLY, LATE or NIGHT falls back to EARLY, so ALLDAY (7) is
            // stored as early shift 1.
            switch (shift)
            {
                case Shift.Shifts.EARLY:
                    this.shift = new Shift(Shift.Shifts.EARLY);
                    break;
                case Shift.Shifts.LATE:
                    this.shift = new Shift(Shift.Shifts.LATE); 
                    break;
                case Shift.Shifts.NIGHT:
                    this.shift = new Shift(Shift.Shifts.NIGHT);
                    break;
                default:
                    this.shift = new Shift(Shift.Shifts.EARLY);
                    break;
            }
        }
    }
}
