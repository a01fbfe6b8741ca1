/*
 * Loads the technician's job list and activity feed from the server, turns each XML response into
 * model objects, and opens a detail page when a row in the schedule or activities grid is tapped.
 * The availability checks judge a job list returned by GetJobList4DispoTime and decide whether
 * time capture can go on. UpdateDispoTimeInfo builds the dispo-time labels from the report data in
 * _rpdc and from the running state of job and presence capture. The two overrides show and hide
 * the loading overlay.
 */
using System;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using CYDARA.Anwendungs_Infrastruktur.Utils;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageDashboard : PageBase
    {

        /// <summary>
        /// Loads the job list for one day; when config "cydara.dispotime.limittoschedule" is "1" the
        /// request is limited to scheduled jobs. A failed load (such as a response code other than
        /// "200") shows its error and gives null, which the availability checks refuse.
        /// </summary>
        private async Task<JobList> GetJobList4DispoTime(DateTime d) {
            bool isOnlyScheduled = _data.ConfigData.GetValue("cydara.dispotime.limittoschedule", "0") == "1";
            var request = new RequestGetJobList(d, false, isOnlyScheduled, true, false, 0);
            try
            {
                Response resp = await request.SendRequest();
                if (resp.response_code == "200")
                {
                    return (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
                }
                // A response code that is not numeric makes Convert.ToInt16 throw a
                // FormatException, which the catch below handles in the same way.
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
            catch (Exception e)
            {
                // Both request failures and the API exception come here, so the caller only ever
                // sees null.
                await HandleError(e);
                return null;
            }
        }

        /// <summary>
        /// There is no catch here, so an error code or a parse failure goes to the caller and
        /// leaves _activities unchanged.
        /// </summary>
        private async Task GetActivities()
        {
            var request = new RequestGetActivities(isWithBirthdayGreeting: true);
            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                _activities = (ActivitiesList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ActivitiesList));
            }
            else
            {
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        private async void OnGridScheduleTapped(object sender, GridTappedEventArgs args)
        {
            // Taps that carry no row data are ignored.
            if (args.RowData != null)
            {
                PageCalendarSchedule pcs = new PageCalendarSchedule(_data, (Job)args.RowData);
                await Navigation.PushAsync(pcs);
                // PushAsync finishes once the page has been pushed, so ResetView runs right after
                // navigation, not when the user comes back.
                ResetView();
            }
        }

        private async void OnGridActivitiesTapped(object sender, GridTappedEventArgs args)
        {
            if (args.RowData != null)
            {
                // Any failure, including a row that is not an Activity, is swallowed, and
                // ResetView is then skipped.
                try
                {
                    PageActivity page = new PageActivity(_data, (Activity)args.RowData);
                    await Navigation.PushAsync(page);
                    ResetView();
                } catch { }
            }
        }

        private async Task<bool> CheckJobAvailability(JobList jl)
        {
            // null: the list could not be loaded, and its error is already shown.
            if (jl == null)
                return false;
            // Only work jobs count here. Presence cost carriers are checked separately by
            // CheckPresenceJobAvailability.
            if (jl.JobsWork.Count > 0)
                return true;
            await DisplayAlert("Keine Aufträge verfügbar", "Für dieses Datum sind keine Aufträge zur Leistungserfassung für Sie verfügbar.", "OK");
            return false;
        }

        private async Task<bool> CheckPresenceJobAvailability(JobList jl)
        {
            if (jl == null)
                return false;
            if (jl.JobsPresence.Count > 0)
                return true;
            await DisplayAlert("Keine Anwesenheits-Kostenträger verfügbar", "Für dieses Datum sind keine Anwesenheits-Kostenträger zur Leistungserfassung für Sie verfügbar.", "OK");
            return false;
        }

        private void UpdateDispoTimeInfo()
        {
            // For example, a work text of 7.5 with nonzero travel seconds and a travel text of 1.0
            // gives "7.5 h, davon 1.0 h Fahrt".
            ReportDetailInfo rdi = new ReportDetailInfo(_rpdc);
            StringJoiner sj = new StringJoiner();
            sj.Add(rdi.Work + " h");
            if(rdi.WorkTravelSecs > 0)
                sj.Add("davon " + rdi.WorkTravel + " h Fahrt");
            LabelWorkInfo.Text = sj.GetString(", ");
            LabelPresenceInfo.Text = rdi.PresenceTotal + " h";

            StringJoiner sjRunning = new StringJoiner();
            string fulltext = "Aktuell läuft keine Leistungserfassung.";
            // Presence alone counts only when it is listed (see below).
            if(IsRunning() || (IsPresenceRunning() && _data.ConfigData.GetValue("cydara.dispotime.showpresencecostcarrier", "") == "1"))
            {
                fulltext = "Erfassung läuft auf ";
                ReportPersonDetail rpd = null;
                if(_data.ConfigData.GetValue("cydara.dispotime.showpresencecostcarrier", "") == "1")
                {
                    if (IsPresenceRunning())
                        sjRunning.Add("Anwesenheit");
                }
                // With both running and a jobnumbertitle of "4711 Test", the label reads
                // "Erfassung läuft auf Anwesenheit, Auftrag 4711 Test.". A null rpd leaves just
                // "Auftrag" after Trim.
                if(IsRunning(out rpd))
                {
                    sjRunning.Add(("Auftrag " + (rpd != null ? rpd.jobnumbertitle : "")).Trim());
                }
                fulltext += sjRunning.GetString(", ");
                fulltext += ".";
            }
            LabelInfoDispoTime.Text = fulltext;
            // Shown only when cydara.pageconfig enables dispotime, as in the constructor.
            GridLayoutDispoTime.IsVisible = (";" + _data.ConfigData.GetValue("cydara.pageconfig", "").Trim().ToLower() + ";").Contains(";dispotime;");

        }

        public override void ShowLoading()
        {
            // The loading overlay is a grid on this page, so both overrides only switch its
            // visibility.
            GridLoading.IsVisible = true;
        }
        public override void HideLoading()
        {
            GridLoading.IsVisible = false;
        }
    }
}
