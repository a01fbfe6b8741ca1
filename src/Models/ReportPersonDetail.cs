/*
 * One time or value entry by a staff member on a job, with client, location, person group, begin
 * and end, value, result, detail type and shift, plus cache flags. Display getters pick fallback
 * texts for empty fields and build the entry's text from its detail type's editor tokens and
 * format string. ReportPersonsDetailList splits these entries into presence and work lists using
 * ispresence and cache_isdeleted. The parameterless constructor gives every entry an early shift,
 * so shift is never null after construction.
 */
using System;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ReportPersonDetailType))]
    [XmlInclude(typeof(ReportPersonDetailResult))]
    [XmlInclude(typeof(Shift))]
    [XmlRoot("reportpersondetail")]
    [Serializable]
    public class ReportPersonDetail
    {
        public string guid { get; set; }
        public int staffid { get; set; }
        public string staffname { get; set; }
        public int reportpersonid { get; set; }
        public int jobscheduleid { get; set; }
        public int jobid { get; set; }
        public string jobnumber { get; set; }
        public int clientid { get; set; }
        public string clientname { get; set; }
        public string locationname { get; set; }
        public int reportid { get; set; }
        public string persongroupguid { get; set; }
        public string persongroupname { get; set; }
        public bool ispresence { get; set; }

        /// <summary>
        /// Starts as "" so the display getter can trim it when the XML omits the element.
        /// </summary>
        public string persongroupccmitemname { get; set; } = "";

        public string PersonGroupCCMItemNameDisplay
        {
            get
            {
                // A blank or whitespace-only item name is replaced by a fixed German fallback
                // text.
                if (persongroupccmitemname.Trim() != "")
                    return persongroupccmitemname;
                else
                    return "Keine Tätigkeitsangabe angegeben";
            }
        }

        public string ccmitemguid { get; set; }
        public string ticketid { get; set; }
        public string employee_begin { get; set; }
        public string employee_end { get; set; }
        public DateTime reportdate { get; set; }
        public string details { get; set; }
        public string description { get; set; }
        public string DescriptionDisplay
        {
            get
            {
                // description must be non-null. A blank value gives the fixed fallback text.
                if (description.Trim() != "")
                    return description;
                else
                    return "Keine Beschreibung angegeben";
            }
        }
        public string location { get; set; }
        public string employee_way_km { get; set; }
        public string employee_way_licence_plate { get; set; }
        public decimal employee_value { get; set; }
        public bool is_deleted { get; set; }
        /// <summary>
        /// When true, ReportPersonsDetailList leaves the entry out of both its presence and work
        /// lists.
        /// </summary>
        public bool cache_isdeleted { get; set; }
        public bool cache_isdirty { get; set; }
        public bool cache_isnew { get; set; }
        public string jobnumbertitle { get; set; }
        public string partguid { get; set; }
        public string employee_begin_readable { get; set; }
        public string employee_end_readable { get; set; }
        public string employee_duration_readable { get; set; }
        public ReportPersonDetailResult result { get; set; }
        public string problems { get; set; }
        public bool is_outoforder { get; set; }
        public string is_outoforder_cause { get; set; }
        public string recommendations { get; set; }
        public ReportPersonDetailType detailtype { get; set; }
        public Shift shift { get; set; }

        public string DetailTypeDisplay
        {
            get
            {
                // detailtype must be non-null.
                return detailtype.name;
            }
        }

        /// <summary>
        /// Appends the shift name only when the config key "cydara.dispotime.useshifts" differs from
        /// "0" (default "0") and the entry is not a presence entry.
        /// </summary>
        public string DetailTypeAndShiftDisplay
        {
            get
            {
                // Reads the configuration through the running App on every access, so this needs
                // App.Current to be the app's App instance.
                if (((App)App.Current).Data.ConfigData.GetValue("cydara.dispotime.useshifts", "0") != "0" && !ispresence)
                {
                    return DetailTypeDisplay + " (" + shift.DisplayName + ")";
                }
                else
                {
                    return DetailTypeDisplay;
                }
            }
        }

        public bool isrunning { get; set; }
        public bool isconfirmed { get; set; }
        public string signatureguid { get; set; }

        public string StatusIcon
        {
            get
            {
                // A confirmed entry shows the signature icon, and every other entry shows the
                // time-check icon.
                if (isconfirmed)
                {
                    return "signature.png";
                }
                else
                {
                    return "timecheck.png";
                }
            }
        }

        public string ReadableValue
        {
            get
            {
                string TheReturn = "";

                // editortype holds tokens wrapped in semicolons. Example:
                // ";editdatetime;editvalue;" matches both checks, because the semicolon between
                // the tokens serves both of them.
                if (detailtype.editortype.Contains(";editdatetime;"))
                {
                    if (TheReturn != "") TheReturn += ", ";
                    // Example: readable begin "08:00", end "10:00" and duration "2,00" give "08:00
                    // - 10:00 (2,00 h)".
                    TheReturn += employee_begin_readable + " - " + employee_end_readable+" ("+ employee_duration_readable + " h)";
                }

                if (detailtype.editortype.Contains(";editvalue;"))
                {
                    if (TheReturn != "") TheReturn += ", ";
                    // The decimal is formatted with the type's format string. Example: value 1.5
                    // with "f2" and suffix "h" gives "1.50 h" under a culture that uses a dot.
                    TheReturn += employee_value.ToString(detailtype.editvalueformatstring) + " " + detailtype.editvalueformatstringsuffix;
                }

                // The running prefix goes in front of everything already built, after both parts
                // are joined with ", ".
                if (isrunning)
                {
                    TheReturn = "Läuft: " + TheReturn;
                }

                return TheReturn;
            }
        }

        public string ClientAndLocationName
        {
            get
            {
                // clientname must be non-null. An empty or blank client name is replaced by the
                // location name.
                string TheReturn = clientname;
                if (TheReturn.Trim().Length == 0)
                {
                    TheReturn = locationname;
                }
                else
                {
                    // Appends the two characters backslash and n, not a line break, and only when
                    // client and location names differ.
                    if (TheReturn != locationname) TheReturn = TheReturn + "\\n" + locationname;
                }
                // Only an exactly empty result gives "Kein Kunde".
                if (TheReturn == "") return "Kein Kunde"; else return TheReturn;
            }
        }
        public string ClientAndLocationNameLine
        {
            get
            {
                string TheReturn = clientname;
                if (TheReturn.Trim().Length == 0)
                {
                    TheReturn = locationname;
                }
                else
                {
                    // Example: client "C" and location "L" give "C (L)", while equal names give
                    // just "C".
                    if (TheReturn != locationname) TheReturn = TheReturn + " (" + locationname + ")";
                }
                if (TheReturn == "") return "Kein Kunde"; else return TheReturn;
            }
        }

        public ReportPersonDetail()
        {
            // Creates an early-shift Shift, so shift.DisplayName works even before any XML is
            // read.
            shift = new Shift();
        }
    }

    /// <summary>
    /// Result of a check as a single string, listed by ReportPersonsDetailsCheckResultList.
    /// </summary>
    [XmlRoot("reportpersonsdetailscheckresult")]
    [Serializable]
    public class ReportPersonsDetailsCheckResult
    {
        public string result { get; set; }
    }
}
