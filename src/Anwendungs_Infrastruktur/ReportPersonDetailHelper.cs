/*
 * Starts and stops presence time recording: each method builds or updates a ReportPersonDetail,
 * wraps it in TransferReportPersonDetails and sends it with
 * RequestSetDispotimeReportPersonDetails. Starting first checks the collection for an entry that
 * is already running and a presence entry, and only then creates a new one. Stopping stamps the
 * end time on the first such entry and sends it again. Any response code other than "200" becomes
 * a PriteZoAPIException carrying the server's code and message.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CYDARA.Models;

namespace CYDARA.Anwendungs_Infrastruktur
{
    /// <summary>
    /// Diese Klasse nimmt die Aufbereitung der für die Zeiterfassung benötigten
    /// Daten vor und übermittelt sie an den Server.
    /// </summary>
    internal class ReportPersonDetailHelper
    {
        /// <summary>
        /// Returns without sending anything when a running presence entry already exists in rpdc,
        /// or when jobs.JobsPresence is empty.
        /// </summary>
        public static async Task StartPresenceRecording(JobList jobs, ObservableCollection<ReportPersonDetail> rpdc, DateTime reportdate)
        {
            bool found = false;
            foreach (ReportPersonDetail _rpd in rpdc)
            {
                if(_rpd.isrunning && _rpd.ispresence)
                {
                    found = true;
                    break;
                }
            }
            if(!found)
            {
                // Only the first presence job is used, because the loop body always ends in a
                // break after one request.
                foreach(Job _job in jobs.JobsPresence)
                {
                    ReportPersonDetail _rpd = new ReportPersonDetail();
                    _rpd.jobid = _job.jobid;
                    _rpd.jobnumber = _job.jobnumber;
                    _rpd.reportdate = reportdate;
                    // The new entry always gets the early shift, a work_time detail type and an ok
                    // result. Its begin time is the local time in 24-hour form, such as 14:05:09.
                    _rpd.shift = new Shift(Shift.Shifts.EARLY);
                    _rpd.partguid = "";
                    _rpd.detailtype = new ReportPersonDetailType();
                    _rpd.detailtype.key = "work_time";
                    _rpd.location = "";
                    _rpd.description = "";
                    _rpd.recommendations = "";
                    _rpd.is_outoforder_cause = "";
                    _rpd.problems = "";
                    _rpd.employee_value = 0;
                    _rpd.employee_way_licence_plate = "";
                    _rpd.employee_way_km = "";
                    _rpd.employee_begin = System.DateTime.Now.ToString("HH:mm:ss");
                    _rpd.employee_end = "";
                    _rpd.result = new ReportPersonDetailResult();
                    _rpd.result.ResultKey = "ok";
                    _rpd.staffid = 0;
                    _rpd.is_outoforder = false;
                    
                    // The created entry is not added to rpdc here. Only the server receives it.
                    TransferReportPersonDetails trp = new TransferReportPersonDetails(_rpd);
                    Network.Requests.RequestSetDispotimeReportPersonDetails req = new Network.Requests.RequestSetDispotimeReportPersonDetails(trp);
                    Response resp = await req.SendRequest();
                    // A failed request throws before the break, so no further job is tried.
                    if(resp.response_code != "200")
                    {
                        throw new CYDARA.Utils.PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
                    }
                    //this concludes our job
                    break;
                }
            }
        }

        /// <summary>
        /// Sends at most one request: the first entry that is running, is a presence entry and does
        /// not have the work_info detail type.
        /// </summary>
        public static async Task StopPresenceRecording(ObservableCollection<ReportPersonDetail> rpdc)
        {
            foreach (ReportPersonDetail _rpd in rpdc)
            {
                if (_rpd.isrunning && _rpd.ispresence && !(_rpd.detailtype.key == "work_info"))
                {
                    // The begin time is overwritten with employee_begin_readable so the transfer
                    // object carries that value. The end time is the current local time as
                    // HH:mm:ss.
                    _rpd.employee_begin = _rpd.employee_begin_readable;
                    _rpd.employee_end = System.DateTime.Now.ToString("HH:mm:ss");
                    TransferReportPersonDetails trp = new TransferReportPersonDetails(_rpd);
                    Network.Requests.RequestSetDispotimeReportPersonDetails req = new Network.Requests.RequestSetDispotimeReportPersonDetails(trp);
                    Response resp = await req.SendRequest();
                    if (resp.response_code != "200")
                    {
                        throw new CYDARA.Utils.PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
                    }
                    // If nothing matches, the method returns without any request.
                    break;
                }
            }
        }
    }
}
