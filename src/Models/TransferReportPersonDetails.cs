using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{   
    [Serializable]
    [XmlType("reportpersondetail")]
    [XmlInclude(typeof(ReportPersonDetail))]
    /// <summary>
    /// the original Dispo-App does NOT send the whole ReportPersonDetails object
    /// OR only relatevant data. Use the present class to instantiate and transform 
    /// the ReportPersonDetails object inside a client-request
    /// </summary>
    public class TransferReportPersonDetails
    {
        public string guid { get; set; }
        public string persongroupguid { get; set; }
        public string jobid { get; set; }
        public string shift { get; set; }
        public string date { get; set; }
        public string employee_begin { get; set; }
        public string employee_end { get; set; }
        public string employee_way_km { get; set; }
        public string employee_way_licence_plate { get; set; }
        public Decimal employee_value { get; set; }
        public string detailtype { get; set; }
        public string description { get; set; }
        public string staffid { get; set; }
        public string resultkey { get; set; }
        public string partguid { get; set; }
        public string problems { get; set; }
        public string is_outoforder { get; set; }
        public string is_outoforder_cause { get; set; }
        public string recommendations { get; set; }
        public string is_deleted { get; set; } = "false";

        public TransferReportPersonDetails(ReportPersonDetail rp)
        {
            this.guid = rp.guid;
            this.persongroupguid = rp.persongroupguid;
            this.jobid = rp.jobid.ToString();
            DateTime _forDate = rp.reportdate;
            this.date = _forDate.Year.ToString() + "-" + _forDate.Month.ToString() + "-" + _forDate.Day.ToString();
            // The "yyyy-MM-dd" form pads month and day, for example 2021-03-04 and not 2021-3-4;
            // it replaces the value set on the line above.
            this.date = _forDate.ToString("yyyy-MM-dd");
            // The shift is sent as its integer value, not its name.
            this.shift = rp.shift.ShiftValueInt.ToString();
            this.employee_begin = rp.employee_begin;
            this.employee_end = rp.employee_end;
            this.employee_way_km = rp.employee_way_km;
            this.employee_way_licence_plate = rp.employee_way_licence_plate;
            this.employee_value = rp.employee_value;
            // Booleans become "0" or "1" through Convert.ToInt32, so the default "false" is
            // replaced whenever this constructor runs.
            this.is_deleted = Convert.ToInt32(rp.is_deleted).ToString();
            //detailtype is needed
            this.detailtype = rp.detailtype.key;
            //description needs to be included; even when it is "null"!
            this.description = rp.description;
            // staffid is sent as text; 0 is sent as "0".
            this.staffid = rp.staffid.ToString();
            // A new entry has no result until its page's OK sets one; deleting it sends none.
            this.resultkey = rp.result?.ResultKey;
            this.partguid = rp.partguid;
            this.problems = rp.problems;
            // Like is_deleted, is_outoforder goes out as "0" or "1".
            this.is_outoforder = Convert.ToInt32(rp.is_outoforder).ToString();
            this.is_outoforder_cause = rp.is_outoforder_cause;
            this.recommendations = rp.recommendations;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public TransferReportPersonDetails()
        {
            //empty constructor
        }
    }
}
