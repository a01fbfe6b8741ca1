/*
 * Holds one job as exchanged with XmlSerializer: identifiers, client, vendor and location address
 * fields, contact persons, schedule and appointment strings, and nested lists of person groups,
 * check instructions, parts and staff. Read/write properties map to elements named after the
 * property unless an attribute names them. The get-only string properties only build display text
 * from those fields, and XmlSerializer skips read-only non-collection properties. Most of these
 * getters call Trim on their inputs, so those fields must be non-null when the getter runs. Only
 * jobnumber and workname are replaced by "" when null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    /// <summary>
    /// The XmlInclude attributes register the nested element types with XmlSerializer, and the root
    /// element is "job".
    /// </summary>
    [XmlInclude(typeof(CheckInstruction))]
    [XmlInclude(typeof(JobPositionPart))]
    [XmlRoot("job")]
    [Serializable]
    public class Job
    {
        public int jobid { get; set; }
        public string jobnumber { get; set; }
        public string jobtitle { get; set; }
        public string jobnumberlocation { get; set; }
        public string startdate { get; set; }
        public string enddate { get; set; }
        public string clientcode { get; set; }
        public string locationcode { get; set; }
        public string officecode { get; set; }

        public long clientid { get; set; }
        /// <summary>
        /// Starts as "" so ClientAddress can trim it on an instance whose XML had no clientname
        /// element.
        /// </summary>
        public string clientname { get; set; } = "";
        public string clientstreet { get; set; }
        public string clientzipcode { get; set; }
        public string clientcity { get; set; }
        public string clientzipcodeandcity { get; set; }

        public long clientpersonid { get; set; }
        public string clientpersonname { get; set; }
        public string clientpersonphone { get; set; }

        public string vendorname { get; set; }
        public string vendorstreet { get; set; }
        public string vendorzipcode { get; set; }
        public string vendorcity { get; set; }

        public long locationid { get; set; }
        public string locationname { get; set; }
        public string locationstreet { get; set; }
        public string locationzipcode { get; set; }
        public string locationcity { get; set; }
        public string locationzipcodeandcity { get; set; }

        public string scheduled { get; set; }
        /// <summary>
        /// Only the exact value "1" gives the planned label. Null, empty and any other value give
        /// the unplanned label. The leading spaces are part of the returned text.
        /// </summary>
        public string ScheduleState
        {
            get
            {
                if (String.IsNullOrEmpty(scheduled))
                    return "   Meine Aufträge (heute ungeplant)";
                else if (scheduled == "1")
                    return "   Meine Aufträge (heute geplant)";
                else
                    return "   Meine Aufträge (heute ungeplant)";
            }
        }

        public long locationpersonid { get; set; }
        public string locationpersonname { get; set; }
        public string locationpersonphone { get; set; }

        public int isinternal { get; set; }
        public int ispresence { get; set; }

        [XmlArray("persongroups")]
        [XmlArrayItem("persongroup")]
        public ObservableCollection<PersonGroup> PersonGroupList { get; set; }

        [XmlArray("checkinstructions")]
        [XmlArrayItem("checkinstruction")]
        public List<CheckInstruction> CheckInstructions { get; set; }

        [XmlArray("parts")]
        [XmlArrayItem("part")]
        public List<JobPositionPart> Parts { get; set; }

        [XmlArray("stafflist")]
        [XmlArrayItem("staff")]
        public List<Staff> stafflist { get; set; }

        public bool isappointment { get; set; }
        public string appointmentinfo { get; set; }
        public string datetime { get; set; }
        public string datetimeend { get; set; }
        public string datetimereadable { get; set; }
        public string datetimeendreadable { get; set; }
        public string timereadable { get; set; }
        public string timeendreadable { get; set; }
        public string datereadable { get; set; }
        public string dateendreadable { get; set; }

        public string ccmitemguid { get; set; }
        public string ccmitemname { get; set; }

        public string persongroupname { get; set; }
        public string workname { get; set; }
        public string persongroupguid { get; set; }
        public string ccmiteminfo { get; set; }

        public string PersongroupNameWorkName
        {
            get
            {
                // persongroupname must be non-null here. Example: group "G" and work "W" give "G
                // (W)". An empty group with "W" gives plain "W", and an empty work name gives just
                // "G".
                string TheReturn = persongroupname.Trim();

                // True when the group name is non-empty; it decides whether brackets are added.
                bool PersongroupNameExists = (TheReturn.Trim() != "");

                // This getter writes "" back into the workname field when it finds null, so
                // reading the property changes the object.
                if (workname == null) workname = "";
                if (workname.Trim() != "")
                {
                    if (PersongroupNameExists) TheReturn += " (";
                    TheReturn += workname.Trim();
                    if (PersongroupNameExists) TheReturn += ")";

                }
                return TheReturn;
            }
        }

        public string ClientAddress
        {
            get
            {
                // Builds the name, then street and zip/city. Example: name "N", street "S",
                // zip/city "Z" give "N\rS\nZ". clientstreet and clientzipcodeandcity must be
                // non-null.
                string TheResult = clientname.Trim();

                string SubString = "";
                if (clientstreet.Trim() != "")
                {
                    SubString += clientstreet;
                }
                if (clientzipcodeandcity.Trim() != "")
                {
                    if (SubString.Trim() != "") SubString += "\n";
                    SubString += clientzipcodeandcity;
                }
                if (SubString.Trim() != "")
                {
                    // The name is separated by "\r" and street from city by "\n".
                    // ClientAddressLine replaces only "\n", so the "\r" survives there.
                    if (TheResult != "") TheResult += "\r";
                    TheResult += SubString;
                }

                return TheResult;
            }
        }

        public string LocationAddress
        {
            get
            {
                // Same layout as ClientAddress, except that locationname is not trimmed before
                // use.
                string TheResult = locationname;

                string SubString = "";
                if (locationstreet.Trim() != "")
                {
                    SubString += locationstreet;
                }
                if (locationzipcodeandcity.Trim() != "")
                {
                    if (SubString.Trim() != "") SubString += "\n";
                    SubString += locationzipcodeandcity;
                }
                if (SubString.Trim() != "")
                {
                    if (TheResult != "") TheResult += "\r";
                    TheResult += SubString;
                }

                return TheResult;
            }
        }

        public string LocationAddressLine
        {
            get
            {
                // Replaces only the "\n" between street and zip/city. Example: "N\rS\nZ" becomes
                // "N\rS, Z".
                return LocationAddress.Replace("\n", ", ");
            }
        }

        public string ClientAddressLine
        {
            get
            {
                // Example: "N\rS\nZ" becomes "N\rS, Z". The "\r" after the name stays.
                return ClientAddress.Replace("\n", ", ");
            }
        }

        /// <summary>
        /// jobtitle must be non-null; a null jobnumber is taken as "".
        /// </summary>
        public string JobNumberAndTitle
        {
            get
            {
                string TheResult = jobnumber ?? "";
                // Example: jobnumber "J1" and title "T" give "J1 - T". A blank jobnumber gives
                // "T", and a blank title gives "J1".
                if (jobtitle.Trim() != "")
                {
                    if (TheResult.Trim() != "") TheResult += " - ";
                    TheResult += jobtitle;
                }
                return TheResult;
            }
        }

        public string CcmItemInfo
        {
            get
            {
                // persongroupname is used untrimmed and ccmitemname must be non-null. Example: "G"
                // and "C" give "G\nC".
                string TheResult = persongroupname;
                if (ccmitemname.Trim() != "")
                {
                    if (TheResult.Trim() != "") TheResult += "\n";
                    TheResult += ccmitemname;
                }
                return TheResult;
            }
        }

        public string CcmItemInfoNoWrap
        {
            get
            {
                // Same as CcmItemInfo but joins with ", ". Example: "G" and "C" give "G, C".
                string TheResult = persongroupname;
                if (ccmitemname.Trim() != "")
                {
                    if (TheResult.Trim() != "") TheResult += ", ";
                    TheResult += ccmitemname;
                }
                return TheResult;
            }
        }

        public bool is_projectperson { get; set; } = false;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor, which leaves all lists null until
        /// the XML fills them.
        /// </summary>
        public Job() { }

        /// <summary>
        /// Creates CheckInstructions and Parts as empty lists, while PersonGroupList and stafflist
        /// stay null.
        /// </summary>
        public Job(int jobid, string jobnumber, string clientcode, string startdate)
        {
            this.jobid = jobid;
            this.jobnumber = jobnumber;
            this.clientcode = clientcode;
            this.startdate = startdate;
            CheckInstructions = new List<CheckInstruction>();
            Parts = new List<JobPositionPart>();
        }
    }
}
