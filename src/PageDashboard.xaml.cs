/*
 * Builds a worker's dashboard for the current date: a sorted grid of today's scheduled jobs, a
 * grid of activities, and buttons that start, stop or add work and presence time entries. The
 * constructor sets up grid sorting and styles and hides the time-tracking area according to
 * configuration. UpdateView loads three data sets in order (time entries into _rpdc, the job list
 * with its future-job data, then activities), fills the grids and rebuilds the time buttons from
 * _rpdc. The button handlers share _lockDispoTime to ignore further taps while one action runs.
 * Most of them load a job list for the date, check it, then push an edit page and call ResetView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Storage;
using CYDARA.Anwendungs_Infrastruktur;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using Syncfusion.Data;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDashboard : PageBase
    {

        /// <summary>
        /// Assigns _data before InitializeComponent and before the controls are touched, because
        /// the title text and the configuration checks below read it. The title shows CurrentDate
        /// as weekday, two-digit day, full month name and four-digit year, using the current
        /// culture's names.
        /// </summary>
        public PageDashboard(DataManager data)
        {
            _data = data;
            InitializeComponent();

            // init controls
            lblTitleSchedule.Text = "Heutige Einsätze (" + _data.CurrentDate.ToString("dddd, dd. MMMM yyyy") + ")";

            // Both grids get a fixed ascending sort: the schedule by its timereadable column and
            // the activities by date1. The descriptions stay on the grids, so every later
            // ItemsSource assignment is shown in that order.
            var sortColumnTimereadable = new SortColumnDescription
            { ColumnName = "timereadable", SortDirection = ListSortDirection.Ascending };
            GridSchedule.SortColumnDescriptions.Add(sortColumnTimereadable);

            GridSchedule.GridStyle = new DataGridStyle1();

            var sortColumnDate1 = new SortColumnDescription
            { ColumnName = "date1", SortDirection = ListSortDirection.Ascending };
            GridActivities.SortColumnDescriptions.Add(sortColumnDate1);

            GridActivities.GridStyle = new DataGridStyle1();

            // Muss der Monteur seine Anwesenheitszeit eintragen?
            if (!(";" + _data.ConfigData.GetValue("cydara.pageconfig", "").Trim().ToLower() + ";").Contains(";dispotime;"))
            {
                // Reached when pageconfig has no dispotime entry. The value is trimmed,
                // lower-cased and wrapped in semicolons, so only a whole entry matches: "
                // Calendar;DispoTime" becomes ";calendar;dispotime;" and matches, while
                // "dispotimes" does not. Without the entry, the whole time-tracking layout is
                // hidden.
                GridLayoutDispoTime.IsVisible = false;
            }
            else
            {
                // Wenn der Kostenträger Anwesenheit nicht aktiviert ist:
                if (_data.ConfigData.GetValue("cydara.dispotime.showpresencecostcarrier", "") != "1")
                {
                    // The presence row and its separator line are shown only when
                    // showpresencecostcarrier is exactly "1"; an empty or missing value hides
                    // both.
                    GridControlJobsPresence.IsVisible = false;
                    Line1.IsVisible = false;
                }
            }

            // Hinweis über Einsätze ausblenden
            lblNotSchedule.IsVisible = false;
            // Shows the "searching" hint until UpdateView has loaded data and chooses between the
            // grid and the no-jobs message.
            lblSearchSchedule.IsVisible = true;
        }

        /// <summary>
        /// Scheduled jobs for CurrentDate, replaced only after a successful GetJobList.
        /// </summary>
        private JobList _jobList;
        /// <summary>
        /// Activities shown in GridActivities. They are filled by GetActivities, whose code is not
        /// in this class.
        /// </summary>
        private ActivitiesList _activities;
        /// <summary>
        /// Future-job data taken from the same response as _jobList. It is read only when today has
        /// no jobs, to show the next job.
        /// </summary>
        private JobListFutureData _jobFutureList;
        /// <summary>
        /// Time entries for CurrentDate. IsRunning and IsPresenceRunning scan them, and the edit
        /// pages receive them. They are replaced only when GetReportPersonsDetailsList succeeds.
        /// </summary>
        private ReportPersonsDetailList _rpdc;
        /// <summary>
        /// Re-entrancy guard for the time-tracking handlers. Each handler sets it first. It is
        /// cleared on an early return, in a finally block, or by ResetView after a handler has
        /// navigated away.
        /// </summary>
        private bool _lockDispoTime = false;

        /// <summary>
        /// Puts the page back into its loading state: hides the schedule, shows placeholder texts,
        /// hides every time-tracking button and clears the green tint. The handlers call it after
        /// pushing another page, so the user does not return to stale buttons.
        /// </summary>
        public override void ResetView(bool isManual = false)
        {
            base.ResetView(isManual);

            GridSchedule.IsVisible = false;
            lblSearchSchedule.IsVisible = true;
            lblNotSchedule.IsVisible = false;

            // DispoTime-Controls
            LabelInfoDispoTime.Text = "Daten werden aktualisiert...";
            LabelPresenceInfo.Text = "wird aktualisiert...";
            LabelWorkInfo.Text = "wird aktualisiert...";

            ButtonStart.IsVisible = false;
            ButtonStop.IsVisible = false;
            ButtonInsert.IsVisible = false;
            ButtonInsertWizardWorktime.IsVisible = false;

            ButtonPresenceStart.IsVisible = false;
            ButtonPresenceStop.IsVisible = false;
            ButtonPresenceInsert.IsVisible = false;
            ButtonPresenceInsertWizardWorktime.IsVisible = false;

            GridControlJobsPresence.BackgroundColor = Color.White;
            GridControlJobsWork.BackgroundColor = Color.White;

            // Clearing the lock here releases handlers that pushed a page without clearing it
            // themselves.
            _lockDispoTime = false;
            HideLoading();
        }

        /// <summary>
        /// Loading order matters. Time entries come first because UpdateDispoTimeControls reads
        /// _rpdc. The job list is requested with isOnlyScheduled true for CurrentDate.
        /// hasScheduleWithTime becomes true if any job has a non-blank timereadable.
        /// </summary>
        public override async Task UpdateView()
        {
            await base.UpdateView();

            var hasScheduleWithTime = false;

            // Hinweis über Einsätze ausblenden
            lblNotSchedule.IsVisible = false;
            lblSearchSchedule.IsVisible = true;

            GridSchedule.ItemsSource = new List<Job>();
            GridSchedule.IsVisible = false;
            try
            {
                await GetReportPersonsDetailsList();
                await GetJobList(_data.CurrentDate, true);
                await GetActivities();
                foreach (var j in _jobList.JobsWorkClient)
                {
                    if (j.timereadable.Trim() != "") hasScheduleWithTime = true;
                }
            }
            catch (Exception e)
            {
                // When HandleError returns true, the view is still built from the fields, which
                // hold whatever the last successful load left in them.
                if (!await HandleError(e)) return;
            }

            // Terminplan
            GridSchedule.ItemsSource = _jobList.JobsWorkClient;
            if (_jobList.JobsWorkClient.Count==0)
            {
                lblSearchSchedule.IsVisible = false;
                lblNotSchedule.Text = "Es sind heute keine Einsätze für Sie geplant.";
                lblNotSchedule.IsVisible = true;

                // Try to load the next job
                if(_jobFutureList.Jobs.Count>0)
                {
                    // The label text holds HTML tags (<br/>, <i>). Jobs[0] is taken as the next
                    // job, so the server's order decides which one is named. Replace turns each
                    // pair of spaces into one: two spaces become one, but three become two.
                    lblNotSchedule.Text += "<br/><br/>"
                                           + "<i>Der nächste Einsatz ist am " + _jobFutureList.Jobs[0].datetimereadable.Replace("  ", " ") + "<br/>"
                                           + "bei " + _jobFutureList.Jobs[0].LocationAddressLine + "</i>";
                }

                lblNotSchedule.IsVisible = true;
                GridSchedule.IsVisible = false;
            }
            else
            {
                lblSearchSchedule.IsVisible = false;
                lblNotSchedule.IsVisible = false;
                GridSchedule.IsVisible = true;
                // Rebuilt here because CurrentDate may have changed since the constructor wrote
                // the title.
                lblTitleSchedule.Text = "Heutige Einsätze (" + _data.CurrentDate.ToString("dddd, dd. MMMM yyyy") + ")";
            }
            // Hides the grid column at index 1 when no job today has a time text; it is shown
            // again as soon as one job has one.
            GridSchedule.Columns[1].IsHidden = !hasScheduleWithTime;
            // A HeightRequest of -1 clears any fixed height, so the grid is measured from its
            // content again after new rows are set.
            GridSchedule.HeightRequest = -1;

            // DispoTime
            UpdateDispoTimeControls(_rpdc);
            UpdateDispoTimeInfo();

            // Aktivitäten
            GridActivities.ItemsSource = _activities.Activities;
            if (_activities.Activities.Count==0)
            {
                lblNoActivities.IsVisible = true;
                GridActivities.IsVisible = false;
            }
            else
            {
                lblNoActivities.IsVisible = false;
                GridActivities.IsVisible = true;
                GridActivities.HeightRequest = -1;
            }
            GridLayoutActivities.IsVisible = true;


            // Nasser Hack: Um die Ladezeit zu verbessern, wird die Datenanzeige zweimal ausgelöst Nur so lassen sich sehr viele Datensätze im adaptiven Layout schnell anzeigen
            Task.Run(async () =>
            {
                // Runs on a thread-pool task and is not awaited, so UpdateView returns first.
                // After a 20 ms pause, the schedule's visibility is toggled on the main thread to
                // force another layout pass, but only when there are jobs to show.
                await Task.Delay(20);
                if (_jobList.JobsWorkClient.Count>0)
                {
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        GridSchedule.IsVisible = false;
                        GridSchedule.IsVisible = true;
                    });
                }
            });
        }


        /*
         * Control Event Handler
         */

        private async void navigateNotSet(object sender, EventArgs args)

        {
            // Shared handler for menu entries that are not enabled; it only shows an alert and
            // changes no state.
            await DisplayAlert("Nicht verfügbar", "Dieses Modul ist für Sie leider noch nicht freigeschaltet." + Environment.NewLine + "Bitte wenden Sie sich an Ihren Anwendungsadministrator.", "OK");
        }

        /// <summary>
        /// SelectedDate is set to CurrentDate before the push because the pushed page receives
        /// _data. ResetView runs once PushAsync completes, which is after the new page is shown,
        /// not when the user comes back.
        /// </summary>
        private async void OnMenuDispoTimeDetails(object sender, EventArgs args)
        {
            _data.SelectedDate = _data.CurrentDate;
            await Navigation.PushAsync(new PageDispoTime(_data));
            ResetView();
        }

        /// <summary>
        /// Same pattern as the time-tracking details menu, opening the calendar for CurrentDate.
        /// </summary>
        private async void OnMenuSchedule(object sender, EventArgs args)
        {
            _data.SelectedDate = _data.CurrentDate;
            await Navigation.PushAsync(new PageCalendar(_data));
            ResetView();
        }

        /// <summary>
        /// Requests the time entries for CurrentDate and compares response_code as the string
        /// "200". On success, the payload's outer XML is deserialized into a
        /// ReportPersonsDetailList. Any other code throws PriteZoAPIException with the code
        /// converted to Int16, leaving _rpdc unchanged.
        /// </summary>
        private async Task GetReportPersonsDetailsList()
        {
            var reportPersonDetailsList = new ReportPersonsDetailList();

            var request = new RequestGetDispotimeReportPersonDetails(_data.CurrentDate);
            var resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                reportPersonDetailsList = (ReportPersonsDetailList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonsDetailList));
            }
            else
            {
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }

            _rpdc = reportPersonDetailsList;
        }

        /// <summary>
        /// Picks one of three button layouts from SelectedDate. Yesterday after 04:00 allows
        /// stopping and inserting but no start. Today, or yesterday before 04:00, allows start and
        /// stop. Older dates allow inserts only. For example, yesterday at 03:30 takes the second
        /// branch and at 04:00 the first. The == comparisons match only when SelectedDate has no
        /// time-of-day part.
        /// </summary>
        private void UpdateDispoTimeControls(ReportPersonsDetailList rpdc)
        {
            if ((_data.SelectedDate==DateTime.Today.AddDays(-1)) && (DateTime.Now.Hour>=4))
            {
                // Morgens bis 4 Uhr ist der Vortag eigentlich nicht mehr änderbar
                ButtonStop.IsVisible = IsRunning();
                // Resets the label that the second branch may have set to "Wechsel".
                ButtonStart.Text = "Start";
                ButtonStart.IsVisible = false;
                // The insert buttons depend only on configuration values being exactly "1", with
                // "0" as the default, in all three branches.
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";

                ButtonPresenceStop.IsVisible = IsPresenceRunning();
                ButtonPresenceStart.Text = "Start";
                ButtonPresenceStart.IsVisible = false;
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }
            else if ((_data.SelectedDate == DateTime.Today) || ((_data.SelectedDate==DateTime.Today.AddDays(-1)) && (DateTime.Now.Hour<4)))
            {
                // Heute und gestern bis 4Uhr soll Start und Stop möglich sein
                ButtonStop.IsVisible = IsRunning();
                // With a work entry running, Start reads "Wechsel"; OnStart then opens the
                // STOP4START page for the running entry instead of a new one.
                ButtonStart.Text = (IsRunning()) ? "Wechsel" : "Start";
                ButtonStart.IsVisible = true;
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";

                ButtonPresenceStop.IsVisible = IsPresenceRunning();
                // Presence Start and Stop exclude each other here, while work Start stays visible
                // next to Stop.
                ButtonPresenceStart.IsVisible = !IsPresenceRunning();
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }
            else
            {
                // Bei älteren Daten soll nur noch ein Nachtrag möglich sein
                ButtonStop.IsVisible = false;
                ButtonStart.IsVisible = false;
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";

                ButtonPresenceStop.IsVisible = false;
                ButtonPresenceStart.IsVisible = false;
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }

            // Rows with a running entry are tinted with the short hex DFD (expands to DDFFDD);
            // otherwise they stay white.
            GridControlJobsPresence.BackgroundColor = (IsPresenceRunning()) ? Color.FromHex("DFD") : Color.White;
            GridControlJobsWork.BackgroundColor = (IsRunning()) ? Color.FromHex("DFD") : Color.White;
        }

        /// <summary>
        /// Returns true with the first running non-presence entry whose staffid equals the
        /// currentuserid app property. It returns false with null when _rpdc is not loaded or
        /// nothing matches. The property is unboxed to int on each iteration.
        /// </summary>
        private Boolean IsRunning(out ReportPersonDetail rpd0)
        {
            rpd0 = null;
            if (_rpdc == null) return false;

            foreach (var rpd in _rpdc.ReportPersonDetails)
            {
                if (!rpd.ispresence && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                {
                    if (rpd.isrunning)
                    {
                        rpd0 = rpd;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Overload for callers that only need the yes/no answer; the found entry is discarded.
        /// </summary>
        private Boolean IsRunning()
        {
            return IsRunning(out ReportPersonDetail rpd0);
        }

        /// <summary>
        /// Same scan as IsRunning but over presence entries, without returning the entry.
        /// </summary>
        private Boolean IsPresenceRunning()
        {
            if (_rpdc == null) return false;

            foreach (var rpd in _rpdc.ReportPersonDetails)
            {
                if (rpd.ispresence && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                {
                    if (rpd.isrunning) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inserts a presence entry. It loads the job list for CurrentDate and, if the presence
        /// check fails, clears the lock and the loading state and stops. On success it pushes the
        /// INSERT edit page with the current entries and true as the last argument, where the
        /// work-time insert passes false. The lock stays set until ResetView.
        /// </summary>
        private async void OnPresenceInsert(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckPresenceJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.INSERT, jobList, _rpdc, true));
                ResetView();
            }
        }

        /// <summary>
        /// Wizard variant of the presence insert. The wizard page receives only _data, the mode and
        /// the job list, not the current entries.
        /// </summary>
        private async void OnPresenceInsertWizardWorktime(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckPresenceJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEditWizard_NewWorktimeWithBreak1(_data, PageDispoTimeEditWizard_NewWorktimeWithBreak1.PageModes.INSERT_WIZARD_WORKTIME, jobList));
                ResetView();
            }
        }

        /// <summary>
        /// Starts presence recording directly, without an edit page. The finally block clears the
        /// lock, rebuilds the buttons and hides loading even when starting or reloading fails.
        /// </summary>
        private async void OnPresenceStart(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckPresenceJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                // Check if a presence is already running
                foreach (var rpd in _rpdc.ReportPersonDetails)
                {
                    // An already running presence for this user ends the handler silently, so a
                    // second tap or a stale button cannot start a second recording.
                    if (rpd.ispresence && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                    {
                        _lockDispoTime = false;
                        HideLoading();
                        return;
                    }
                }

                // Insert the new timerecording
                try
                {
                    await ReportPersonDetailHelper.StartPresenceRecording(jobList, _rpdc.ReportPersonDetails, _data.SelectedDate);                    
                    // Reloads _rpdc so that the button rebuild in finally sees the new running
                    // presence.
                    await GetReportPersonsDetailsList();
                }
                catch (Exception e)
                {
                    await HandleError(e);
                }
                finally
                {
                    _lockDispoTime = false;
                    UpdateDispoTimeControls(_rpdc);
                    UpdateDispoTimeInfo();
                    HideLoading();
                }
                
            }
        }

        /// <summary>
        /// Stopping presence first looks for a running work entry. If one exists, the STOPALL edit
        /// page handles it, with false as the last argument. Otherwise presence is stopped directly
        /// and the entries are reloaded. The finally block also runs on the early returns.
        /// </summary>
        private async void OnPresenceStop(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                try
                {
                    _data.SelectedDate = _data.CurrentDate;
                    ShowLoading();

                    var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                    // The list could not be loaded; its error is already shown.
                    if (jobList == null)
                        return;

                    // Laufende Arbeitszeit suchen
                    ReportPersonDetail workrpd = null;
                    foreach (var rpd in _rpdc.ReportPersonDetails)
                    {
                        // Takes the first running work entry of the current user; any further
                        // running entries are ignored here.
                        if (!rpd.ispresence && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                        {
                            workrpd = rpd;
                            break;
                        }
                    }
                    if (workrpd!=null)
                    {
                        // Die Arbeitszeit muss auch beendet werden
                        await Navigation.PushAsync(new PageDispoTimeEdit(_data, workrpd, PageDispoTimeEdit.PageModes.STOPALL, jobList, false));
                        ResetView();
                        return;
                    }
                    else
                    {
                        // Die Arbeitszeit ist schon beendet, es läuft noch die Anwesenheit
                        await ReportPersonDetailHelper.StopPresenceRecording(_rpdc.ReportPersonDetails);
                        await GetReportPersonsDetailsList();
                    }
                }
                catch (Exception e)
                {
                    await HandleError(e);
                }
                finally
                {
                    HideLoading();
                    _lockDispoTime = false;
                    // After the STOPALL page is pushed the view is reset and reloads when it
                    // appears again, so the stale states are not rebuilt here.
                    if (!_isLoadOnAppearing)
                    {
                        UpdateDispoTimeControls(_rpdc);
                        UpdateDispoTimeInfo();
                    }
                }

            }
        }

        /// <summary>
        /// Work-time counterpart of OnPresenceInsert, checked with CheckJobAvailability and passing
        /// false as the last edit-page argument.
        /// </summary>
        private async void OnInsert(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.INSERT, jobList, _rpdc, false));
                ResetView();
            }
        }

        /// <summary>
        /// Work-time wizard insert; it matches the presence wizard except for the availability
        /// check used.
        /// </summary>
        private async void OnInsertWizardWorktime(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEditWizard_NewWorktimeWithBreak1(_data, PageDispoTimeEditWizard_NewWorktimeWithBreak1.PageModes.INSERT_WIZARD_WORKTIME, jobList));
                ResetView();
            }
        }

        /// <summary>
        /// With a running work entry for the user, opens STOP4START for that entry so it can be
        /// ended while switching. Otherwise opens a START page with the current entries. Either way
        /// the lock is released only by ResetView.
        /// </summary>
        private async void OnStart(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                foreach (var rpd in _rpdc.ReportPersonDetails)
                {
                    if (!rpd.ispresence && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                    {
                        await Navigation.PushAsync(new PageDispoTimeEdit(_data, rpd, PageDispoTimeEdit.PageModes.STOP4START, jobList));
                        ResetView();
                        return;
                    }
                }

                // Wenn nichts gestartet ist, öffne einfach einen neuen Zeiteintrag
                await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.START, jobList, _rpdc));
                ResetView();
            }
        }

        /// <summary>
        /// Opens the STOP edit page for the first running work entry of the user. If none is found,
        /// it hides loading and shows an alert. The lock is cleared only after the alert is closed,
        /// so taps while the alert is open are ignored.
        /// </summary>
        private async void OnStop(object sender, EventArgs args)
        {
            if (!_lockDispoTime)
            {
                _lockDispoTime = true;
                _data.SelectedDate = _data.CurrentDate;
                ShowLoading();

                // Hole die JobList
                var jobList = await GetJobList4DispoTime(_data.CurrentDate);
                if (!await CheckJobAvailability(jobList))
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                // Check if a work time is running
                foreach (var rpd in _rpdc.ReportPersonDetails)
                {
                    if (!rpd.ispresence && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                    {
                        await Navigation.PushAsync(new PageDispoTimeEdit(_data, rpd, PageDispoTimeEdit.PageModes.STOP, jobList));
                        ResetView();
                        return;
                    }
                }

                HideLoading();
                await DisplayAlert("Leistungserfassung stoppen", "Aktuell gibt es keine laufende Zeiterfassung, die gestoppt werden könnte.", "OK");
                _lockDispoTime = false;
            }
        }

        /// <summary>
        /// Requests the job list for date d and deserializes the same response XML twice, once as
        /// JobList and once as JobListFutureData. Both fields are replaced together, and only on
        /// code "200"; any other code throws and leaves both unchanged.
        /// </summary>
        private async Task GetJobList(DateTime d, bool isOnlyScheduled=false)
        {
            var jobList = new JobList();
            var jobFutureList = new JobListFutureData();

            var request = new RequestGetJobList(d, true, isOnlyScheduled, false, false,0);
            var resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                jobList = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
                jobFutureList = (JobListFutureData)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobListFutureData));

            }
            else
            {
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }

            _jobList = jobList;
            _jobFutureList = jobFutureList;
        }
    }
}
