/*
 * Holds a user's detail entries and splits them into presence and work lists that skip entries
 * flagged cache_isdeleted. The presence list also gets one extra computed entry showing additional
 * work hours taken from ReportDetailInfo, when that value is not zero. Both views build new
 * collections on every read, and the extra entry is a new object each time.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace CYDARA.Models
{
    [XmlInclude(typeof(ReportPersonDetail))]
    [XmlRoot("data")]
    [Serializable]
    public class ReportPersonsDetailList
    {
        /// <summary>
        /// Backing field for ReportPersonDetails. The constructor sets it to an empty collection,
        /// so a new list can be enumerated without XML.
        /// </summary>
        ObservableCollection<ReportPersonDetail> reportPersonDetailList;

        [XmlArray("reportpersonsdetails")]
        [XmlArrayItem("reportpersondetail")]
        public ObservableCollection<ReportPersonDetail> ReportPersonDetails { 
            get { return reportPersonDetailList; }
            set { reportPersonDetailList = value; }
        }

        public int userid { get; set; }

        public ObservableCollection<ReportPersonDetail> ReportPersonDetailsPresence {
            get
            {
                // Built from this list before filtering, so it sees every entry, including those
                // flagged deleted.
                Anwendungs_Infrastruktur.Utils.ReportDetailInfo TheReportDetailInfo = new Anwendungs_Infrastruktur.Utils.ReportDetailInfo(this);

                ObservableCollection < ReportPersonDetail > TheReturn = new ObservableCollection<ReportPersonDetail> ();
                foreach (ReportPersonDetail TheReportPersonDetail in ReportPersonDetails)
                {
                    if ((TheReportPersonDetail.ispresence) && (!TheReportPersonDetail.cache_isdeleted)) TheReturn.Add(TheReportPersonDetail);
                }

                // The extra entry sets every string it has to "" so the display getters that trim
                // can run on it. Its shift comes from the ReportPersonDetail constructor.
                ReportPersonDetail TheReportPersonDetailAdditionalWorkInfo = new ReportPersonDetail();
                TheReportPersonDetailAdditionalWorkInfo.jobnumber = "";
                TheReportPersonDetailAdditionalWorkInfo.detailtype = new ReportPersonDetailType();
                TheReportPersonDetailAdditionalWorkInfo.detailtype.key = "work_info";
                TheReportPersonDetailAdditionalWorkInfo.detailtype.name = "zzgl. separat erfasste Leistung";
                TheReportPersonDetailAdditionalWorkInfo.detailtype.editortype = ";editvalue;";
                TheReportPersonDetailAdditionalWorkInfo.clientid = 0;
                TheReportPersonDetailAdditionalWorkInfo.clientname = "";
                TheReportPersonDetailAdditionalWorkInfo.persongroupccmitemname = "";
                TheReportPersonDetailAdditionalWorkInfo.persongroupguid = "";
                TheReportPersonDetailAdditionalWorkInfo.persongroupname = "";
                TheReportPersonDetailAdditionalWorkInfo.problems = "";
                TheReportPersonDetailAdditionalWorkInfo.description = "";
                TheReportPersonDetailAdditionalWorkInfo.details = "";
                TheReportPersonDetailAdditionalWorkInfo.jobnumbertitle = "";
                TheReportPersonDetailAdditionalWorkInfo.jobscheduleid = 0;
                TheReportPersonDetailAdditionalWorkInfo.location = "";
                TheReportPersonDetailAdditionalWorkInfo.locationname = "";
                TheReportPersonDetailAdditionalWorkInfo.ccmitemguid = "";
                // Seconds divided by 3600 give hours, rounded to two places. Example: 7200 seconds
                // give 2, which shows as "2.00 h" through the "f2" format and "h" suffix.
                TheReportPersonDetailAdditionalWorkInfo.employee_value = Math.Round(TheReportDetailInfo.AdditionalWorkSecs / 3600, 2, MidpointRounding.AwayFromZero);
                TheReportPersonDetailAdditionalWorkInfo.detailtype.editvalueformatstring = "f2";
                TheReportPersonDetailAdditionalWorkInfo.detailtype.editvalueformatstringsuffix = "h";
                TheReportPersonDetailAdditionalWorkInfo.staffid = userid;
                TheReportPersonDetailAdditionalWorkInfo.staffname = userid.ToString();
                // Begin and end share the same fixed timestamp string.
                TheReportPersonDetailAdditionalWorkInfo.employee_begin = "2999-05-05T23:59:00+02:00";
                TheReportPersonDetailAdditionalWorkInfo.employee_end = "2999-05-05T23:59:00+02:00";
                TheReportPersonDetailAdditionalWorkInfo.ispresence = true;

                // The extra entry is left out when the rounded hours equal 0.
                if (TheReportPersonDetailAdditionalWorkInfo.employee_value != 0) TheReturn.Add(TheReportPersonDetailAdditionalWorkInfo);

                return TheReturn;
            }
        }

        public ObservableCollection<ReportPersonDetail> ReportPersonDetailsWork
        {
            get
            {
                ObservableCollection < ReportPersonDetail > TheReturn = new ObservableCollection<ReportPersonDetail> ();
                foreach (ReportPersonDetail TheReportPersonDetail in ReportPersonDetails)
                {
                    // Keeps the entries that are neither presence entries nor flagged deleted, so
                    // together with the presence filter each surviving entry lands in exactly one
                    // list.
                    if ((!TheReportPersonDetail.ispresence) && (!TheReportPersonDetail.cache_isdeleted)) TheReturn.Add(TheReportPersonDetail);
                }
                return TheReturn;
            }
        }

        public ReportPersonsDetailList() {
            this.reportPersonDetailList = new ObservableCollection<ReportPersonDetail>();
        }
    }
}
