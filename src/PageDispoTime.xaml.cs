/*
 * Shows the time entries recorded for the selected date in a grid, switching between work entries
 * and presence entries, and offers start, stop and insert actions for each kind. The constructor
 * styles controls from the DataManager and builds a popup context menu. UpdateView and DateChanged
 * load the day's entries into _rpdc through UpdateGrid. UpdateDispotimeControls and UpdateDayInfo
 * then read that same collection, so the grid must be loaded before they run. The action handlers
 * set _lockDispoTime so that further taps are ignored while one runs, and then either reload in
 * place or push an edit page. Configuration keys from ConfigData decide which buttons and sections
 * appear.
 */
using CYDARA.Anwendungs_Infrastruktur;
using CYDARA.Models;
using CYDARA.Storage;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDispoTime : PageBase
    {
        public PageDispoTime(DataManager data)
        {
            // _data is assigned first because every later statement in the constructor reads
            // colours, configuration or the selected date from it.
            _data = data;
            InitializeComponent();

            txtReportDate.HeaderBackgroundColor = _data.AppBarColor2;
            ButtonToday.BackgroundColor = _data.AccentColor;
            ButtonInsert.BackgroundColor = _data.AccentColor;
            ButtonInsertWizardWorktime.BackgroundColor = _data.AccentColor;
            ButtonPresenceInsert.BackgroundColor = _data.AccentColor;
            ButtonPresenceInsertWizardWorktime.BackgroundColor = _data.AccentColor;

            GridDispoTime.GridStyle = new DataGridStyle1();
            // The group caption shows only the key, which is the staff name when UpdateGrid turns
            // grouping on.
            GridDispoTime.GroupCaptionTextFormat = "{Key}";
            GridDispoTime.GroupingMode = GroupingMode.Single;
            // Cell styling is left to GridParts_QueryCellStyle, which is called per cell as the
            // grid renders.
            GridDispoTime.QueryCellStyle += GridParts_QueryCellStyle;

            // This replaces the header colour assigned from AppBarColor2 earlier in the
            // constructor.
            txtReportDate.HeaderBackgroundColor = global::Xamarin.Forms.Color.Accent;
            txtReportDate.HeaderTextColor = global::Xamarin.Forms.Color.White;

            // The picker and the button text start from the same date. UpdateView later compares
            // the button text, built with this same format string, to detect a changed
            // SelectedDate.
            txtReportDate.Date = _data.SelectedDate;
            // The format gives the weekday name, a two-digit day with a dot, the abbreviated month
            // and the four-digit year, with names taken from the current culture.
            btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");

            // --- Context Menu
            contextMenu = new SfPopupLayout();
            // The heights are fixed values for the button stack built below. The template lowers
            // the height to 140 when the report button is left out.
            contextMenu.PopupView.HeaderTitle = "Aktionen";
            contextMenu.PopupView.HeightRequest = 190;
            contextMenu.PopupView.WidthRequest = 250;
            contextMenu.PopupView.ShowHeader = true;
            contextMenu.PopupView.ShowFooter = false;
            // The template runs when the popup content is created, not here, so the configuration
            // check and height change inside it take effect at that time.
            contextMenu.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                var cell = new ViewCell();
                var layout = new StackLayout();
                layout.BackgroundColor = global::Xamarin.Forms.Color.White;

                var btnEditAction = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = global::Xamarin.Forms.Color.White,
                    TextColor = global::Xamarin.Forms.Color.Black,
                    Text = "Bearbeiten"
                };
                btnEditAction.Clicked += OnContextMenuClickEdit;

                Button btnReportAction = null;
                // The report action is offered unless the configuration key is set to something
                // other than "1". A missing key defaults to "1", so it is shown.
                if (_data.ConfigData.GetValue("cydara.dispotime.allowperformancereports", "1") == "1")
                {
                    btnReportAction = new Button
                    {
                        HeightRequest = 40,
                        BackgroundColor = global::Xamarin.Forms.Color.White,
                        TextColor = global::Xamarin.Forms.Color.Black,
                        Text = "Tätigkeitsbestätigung"
                    };
                    btnReportAction.Clicked += OnContextMenuClickReport;
                }
                else
                {
                    // One button fewer, so the popup shrinks to match.
                    contextMenu.PopupView.HeightRequest = 140;
                }

                var btnDeleteAction = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = global::Xamarin.Forms.Color.White,
                    TextColor = global::Xamarin.Forms.Color.Black,
                    Text = "Löschen"
                };
                btnDeleteAction.Clicked += OnContextMenuClickDelete;
                // Edit and delete always come first; the separator and report button are appended
                // last only when the report button exists.
                layout.Children.Add(btnEditAction);
                layout.Children.Add(btnDeleteAction);
                if (btnReportAction != null)
                {
                    // A one-unit-high light gray line separates the report action from edit and
                    // delete.
                    layout.Children.Add(new BoxView() { Color = global::Xamarin.Forms.Color.LightGray, WidthRequest = contextMenu.Width, HeightRequest = 1 });
                    layout.Children.Add(btnReportAction);
                }

                cell.View = layout;
                return cell;
            });

            // The presence section and the view switcher stay visible only when this key is
            // exactly "1". The empty default hides them.
            if (_data.ConfigData.GetValue("cydara.dispotime.showpresencecostcarrier", "") != "1")
            {
                ViewSelector.IsVisible = false;
                GridControlJobsPresence.IsVisible = false;
                Line1.IsVisible = false;
            }
        }

        #region Lifecycle Methods

        /// <summary>
        /// Puts the page into a neutral state: placeholder info texts, every action button and the
        /// grid hidden, panels white. UpdateDispotimeControls and UpdateGrid make them visible
        /// again.
        /// </summary>
        public override void ResetView(bool isManual = false)
        {
            base.ResetView(isManual);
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
            GridControlJobsPresence.BackgroundColor = global::Xamarin.Forms.Color.White;
            GridControlJobsWork.BackgroundColor = global::Xamarin.Forms.Color.White;
            GridDispoTime.IsVisible = false;

            // Releasing the lock here lets the action handlers run again after an edit page was
            // pushed.
            _lockDispoTime = false;
            HideLoading();
        }

        public override async System.Threading.Tasks.Task UpdateView()
        {
            await base.UpdateView();

            // An empty list replaces the previous day's rows so they are not shown while the new
            // data loads.
            GridDispoTime.ItemsSource = new ReportPersonsDetailList();
            GridDispoTime.Refresh();
            GridDispoTime.MinimumHeightRequest = 0D;

            // Offline, the date cannot be changed: the date button is disabled and the day arrows
            // are hidden.
            btnDate.IsEnabled = !_data.IsOffline;
            cmdNextDay.IsVisible = !_data.IsOffline;
            cmdPreviousDay.IsVisible = !_data.IsOffline;

            // If SelectedDate was changed elsewhere, this branch only updates the picker and the
            // button text and does not call UpdateGrid. DateChanged, which reads the picker's
            // date, runs the same three reload steps as the else branch.
            if (btnDate.Text != _data.SelectedDate.ToString("dddd, dd. MMM yyyy"))
            {
                txtReportDate.Date = _data.SelectedDate;
                btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");
            }
            else
            {
                // The order matters: UpdateGrid assigns _rpdc, which UpdateDispotimeControls and
                // UpdateDayInfo then read.
                await UpdateGrid();
                UpdateDispotimeControls();
                UpdateDayInfo();
            }
        }

        /// <summary>
        /// A full refresh: the view is reset first, then the normal appearing logic is run again.
        /// </summary>
        public override void ContentUpdate()
        {
            ResetView();
            OnAppearing();
        }

        #endregion

        #region Events

        /// <summary>
        /// Stores the picked date in the DataManager, then reloads the grid, the button states and
        /// the day totals in that order.
        /// </summary>
        private async void DateChanged(object sender, EventArgs args)
        {
            _data.SelectedDate = txtReportDate.Date;
            btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");
            await UpdateGrid();
            UpdateDispotimeControls();
            UpdateDayInfo();
        }

        /// <summary>
        /// Fetches the day's entries and binds the work or presence list according to _viewMode. It
        /// styles the two view buttons so that the active one is bold in full accent colour with no
        /// top margin, and the inactive one is paler and shifted down by 5. It also sets up
        /// grouping by staff.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateGrid()
        {
            // _rpdc is replaced on every call; IsRunning, IsPresenceRunning, UpdateDayInfo and the
            // action handlers all read this instance.
            _rpdc = await GetReportPersonsDetails4Jobs();

            // Collects the distinct staff ids of the bound list to decide below whether grouping
            // is needed.
            var staffids = new List<int>();

            if (_viewMode == ViewModes.JobsWork)
            {
                GridDispoTime.ItemsSource = _rpdc.ReportPersonDetailsWork;
                // An empty list shows the "no entries" label instead of an empty grid.
                LabelNoDispoTime.IsVisible = _rpdc.ReportPersonDetailsWork.Count == 0;
                GridDispoTime.IsVisible = _rpdc.ReportPersonDetailsWork.Count > 0;
                ButtonViewJobsWork.BackgroundColor = _data.AccentColor;
                ButtonViewJobsWork.FontAttributes = FontAttributes.Bold;
                ButtonViewJobsWork.CornerRadius = 3;
                ButtonViewJobsWork.Margin = new Thickness(0,0,0,0);
                // The inactive button keeps the accent hue but has its saturation set to 0.2 and
                // its luminosity raised by 0.2.
                ButtonViewJobsPresence.BackgroundColor = _data.AccentColor.WithSaturation(0.2).AddLuminosity(0.2);
                ButtonViewJobsPresence.CornerRadius = 3;
                ButtonViewJobsPresence.Margin = new Thickness(0, 5, 0, 0);
                ButtonViewJobsPresence.FontAttributes = FontAttributes.None;
                foreach (var rpd in _rpdc.ReportPersonDetailsWork)
                {
                    // The Contains check keeps each staff id once in the list.
                    if (!staffids.Contains(rpd.staffid))
                        staffids.Add(rpd.staffid);
                }

                // Column index 4 is shown only in the work view. The indices depend on the column
                // order defined in the XAML.
                GridDispoTime.Columns[4].IsHidden = false;
            }
            else
            {
                GridDispoTime.ItemsSource = _rpdc.ReportPersonDetailsPresence;
                LabelNoDispoTime.IsVisible = _rpdc.ReportPersonDetailsPresence.Count == 0;
                GridDispoTime.IsVisible = _rpdc.ReportPersonDetailsPresence.Count > 0;
                ButtonViewJobsPresence.BackgroundColor = _data.AccentColor;
                ButtonViewJobsPresence.FontAttributes = FontAttributes.Bold;
                ButtonViewJobsPresence.CornerRadius = 3;
                ButtonViewJobsPresence.Margin = new Thickness(0, 0, 0, 0);
                ButtonViewJobsWork.BackgroundColor = _data.AccentColor.WithSaturation(0.2).AddLuminosity(0.2);
                ButtonViewJobsWork.FontAttributes = FontAttributes.None;
                ButtonViewJobsWork.CornerRadius = 3;
                ButtonViewJobsWork.Margin = new Thickness(0, 5, 0, 0);
                foreach (var rpd in _rpdc.ReportPersonDetailsPresence)
                {
                    if (!staffids.Contains(rpd.staffid))
                        staffids.Add(rpd.staffid);
                }

                GridDispoTime.Columns[4].IsHidden = true;
            }

            // Clearing first keeps group descriptions from piling up across repeated calls.
            GridDispoTime.GroupColumnDescriptions.Clear();
            // Column 0 is hidden in both views.
            GridDispoTime.Columns[0].IsHidden = true;
            // Grouping is used only for more than one person. For example, entries for staff 7, 7
            // and 9 give two ids, so rows are grouped by staffname; entries for staff 7 alone stay
            // a flat list.
            if (staffids.Count > 1)
            {
                var gcd = new GroupColumnDescription();
                gcd.ColumnName = "staffname";
                GridDispoTime.GroupColumnDescriptions.Add(gcd);
            }
        }

        /// <summary>
        /// Switching views fetches the entries again through UpdateGrid instead of only rebinding
        /// the other list. Button states are not recalculated here.
        /// </summary>
        private async void OnViewJobsWork(object sender, EventArgs e)
        {
            _viewMode = ViewModes.JobsWork;

            await UpdateGrid();
        }

        private async void OnViewJobsPresence(object sender, EventArgs e)
        {
            _viewMode = ViewModes.JobsPresence;

            await UpdateGrid();
        }

        /// <summary>
        /// Chooses which start, stop and insert buttons appear, based on the selected date, the
        /// current hour and whether the current user has a running entry. Insert buttons in every
        /// branch depend only on configuration.
        /// </summary>
        private void UpdateDispotimeControls()
        {
            // Yesterday counts as closed from 04:00 onward: only a running entry can still be
            // stopped. For example, at 03:30 yesterday falls into the next branch, and at 04:00
            // into this one.
            if (_data.SelectedDate == DateTime.Today.AddDays(-1) & DateTime.Now.Hour >= 4)
            {
                // Gestern nach 4 Uhr morgens - Navigation -> nur Stop-Buttons
                ButtonStop.IsVisible = IsRunning();
                ButtonStart.Text = "Start";
                ButtonStart.IsVisible = false;
                // Insert buttons appear only when the key is "1"; a missing key defaults to "0"
                // and hides them.
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
                ButtonPresenceStop.IsVisible = IsPresenceRunning();
                ButtonPresenceStart.Text = "Start";
                ButtonPresenceStart.IsVisible = false;
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }
            else if (_data.SelectedDate == DateTime.Today || (_data.SelectedDate == DateTime.Today.AddDays(-1) && DateTime.Now.Hour < 4))
            {
                ButtonStop.IsVisible = IsRunning();
                ButtonStart.Text = IsRunning() ? "Wechsel" : "Start";
                ButtonStart.IsVisible = true;
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
                ButtonPresenceStop.IsVisible = IsPresenceRunning();
                // Presence start and stop are mutually exclusive: exactly one is visible.
                ButtonPresenceStart.IsVisible = !IsPresenceRunning();
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }
            else
            {
                // Any other date allows no live start or stop, only the configured insert actions.
                ButtonStop.IsVisible = false;
                ButtonStart.IsVisible = false;
                ButtonInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
                ButtonPresenceStop.IsVisible = false;
                ButtonPresenceStart.IsVisible = false;
                ButtonPresenceInsert.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew", "0") == "1";
                ButtonPresenceInsertWizardWorktime.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allownew_wizardworktimewithbreak", "0") == "1";
            }

            // A panel is tinted while the current user has a running entry of that kind, and white
            // otherwise.
            GridControlJobsPresence.BackgroundColor = IsPresenceRunning() ? global::Xamarin.Forms.Color.FromHex("DFD") : global::Xamarin.Forms.Color.White;
            GridControlJobsWork.BackgroundColor = IsRunning() ? global::Xamarin.Forms.Color.FromHex("DFD") : global::Xamarin.Forms.Color.White;
        }

        /// <summary>
        /// True when any non-presence entry of the current user is running. It returns false before
        /// the first load, when _rpdc is still null.
        /// </summary>
        private bool IsRunning()
        {
            if (_rpdc == null) return false;
            foreach (var rpd in _rpdc.ReportPersonDetails)
            {
                // Entries of other staff members shown in the grid are ignored; only the id stored
                // as "currentuserid" counts.
                if (rpd.ispresence == false && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                {
                    if (rpd.isrunning)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as IsRunning, but for presence entries.
        /// </summary>
        private bool IsPresenceRunning()
        {
            if (_rpdc == null) return false;
            foreach (var rpd in _rpdc.ReportPersonDetails)
            {
                if (rpd.ispresence && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                {
                    if (rpd.isrunning)
                        return true;
                }
            }

            return false;
        }

        private void UpdateDayInfo()
        {
            // Totals are derived from the whole loaded collection, independent of which view is
            // selected.
            var rdi = new Anwendungs_Infrastruktur.Utils.ReportDetailInfo(_rpdc);
            var sj = new Anwendungs_Infrastruktur.Utils.StringJoiner();
            // Travel time is mentioned only when there is some. For example, with Work 8 and
            // WorkTravel 1 the text becomes "8 h, davon 1 h Fahrt"; with no travel it is just "8
            // h".
            sj.Add(rdi.Work + " h");
            if (rdi.WorkTravelSecs > 0)
                sj.Add("davon " + rdi.WorkTravel + " h Fahrt");
            LabelWorkInfo.Text = sj.GetString(", ");
            LabelPresenceInfo.Text = rdi.PresenceTotal + " h";
        }

        /// <summary>
        /// Opens the edit page in insert mode for a presence entry after checking that a suitable
        /// job exists for the date. It differs from OnInsert in the availability check and in the
        /// final true argument.
        /// </summary>
        private async void OnPresenceInsert(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                ShowLoading();

                var jobList = await GetJobList(_data.SelectedDate, false);

                // On a failed check, nothing else releases the lock or hides the loading
                // indicator, so both are done here before returning.
                if (await CheckPresenceJobAvailability(jobList) == false)
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.INSERT, jobList, _rpdc, true));

                // ResetView hides the controls and releases the lock; this handler does not reload
                // the data itself.
                ResetView();
            }
        }

        private async void OnPresenceInsertWizardWorktime(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                ShowLoading();

                var jobList = await GetJobList(_data.SelectedDate, false);

                if (await CheckPresenceJobAvailability(jobList) == false)
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                // The wizard receives only the job list, not the loaded entries.
                await Navigation.PushAsync(new PageDispoTimeEditWizard_NewWorktimeWithBreak1(_data, PageDispoTimeEditWizard_NewWorktimeWithBreak1.PageModes.INSERT_WIZARD_WORKTIME, jobList));

                ResetView();
            }
        }

        /// <summary>
        /// Starts presence recording directly, without an edit page, unless the current user
        /// already has a running presence entry.
        /// </summary>
        private async void OnPresenceStart(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                ShowLoading();
                var jobList = await GetJobList(_data.SelectedDate, false);

                if (await CheckPresenceJobAvailability(jobList) == false)
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                // Check if it is running for current user - if yes, we can not start again
                foreach (var rpd in _rpdc.ReportPersonDetails)
                {
                    if (rpd.ispresence && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                    {
                        _lockDispoTime = false;
                        HideLoading();
                        return;
                    }
                }
                
                try
                {
                    // The helper receives the job list, the entries already loaded and the
                    // selected date.
                    await ReportPersonDetailHelper.StartPresenceRecording(jobList, _rpdc.ReportPersonDetails, _data.SelectedDate);
                }
                catch (Exception ex)
                {
                    await HandleError(ex);
                }
                finally
                {
                    // Whether the start succeeded or failed, the lock is released and the data
                    // reloaded so the buttons match the stored state.
                    _lockDispoTime = false;
                    await UpdateGrid();
                    UpdateDispotimeControls();
                    UpdateDayInfo();
                    HideLoading();
                }
            }
        }

        /// <summary>
        /// Stopping presence while work is still running goes through the edit page in STOPALL mode
        /// for that work entry. Otherwise presence is stopped directly.
        /// </summary>
        private async void OnPresenceStop(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                try
                {
                    ShowLoading();
                    var jobList = await GetJobList(_data.SelectedDate, false);

                    // Test: Gibt es auch einen Work-Eintrag, den wir stoppen könnten/sollten?
                    ReportPersonDetail workrpd = null;
                    // Takes the first running work entry of the current user; others are not
                    // considered.
                    foreach (var rpd in _rpdc.ReportPersonDetails)
                    {
                        if (rpd.ispresence == false && rpd.isrunning && rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
                        {
                            workrpd = rpd;
                            break;
                        }
                    }

                    if (workrpd != null)
                    {
                        // The work entry is passed with the STOPALL mode, so the edit page handles
                        // it together with presence. The finally block still runs and reloads
                        // after the push.
                        await Navigation.PushAsync(new PageDispoTimeEdit(_data, workrpd, PageDispoTimeEdit.PageModes.STOPALL, jobList, false));
                        ResetView();
                    }
                    else
                    {
                        await ReportPersonDetailHelper.StopPresenceRecording(_rpdc.ReportPersonDetails);
                    }
                }
                catch (Exception ex)
                {
                    await HandleError(ex);
                }
                finally
                {
                    // Runs on both paths and after errors, so the lock never stays set.
                    _lockDispoTime = false;
                    await UpdateGrid();
                    UpdateDispotimeControls();
                    UpdateDayInfo();
                    HideLoading();
                }
            }
        }

        /// <summary>
        /// Opens the edit page in insert mode for a work entry after CheckJobAvailability confirms
        /// a usable job for the date.
        /// </summary>
        private async void OnInsert(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                ShowLoading();

                var jobList = await GetJobList(_data.SelectedDate, false);

                if (await CheckJobAvailability(jobList) == false)
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.INSERT, jobList, _rpdc, false));

                ResetView();
                HideLoading();
            }
        }

        /// <summary>
        /// Opens the worktime-with-break wizard for a work entry, using the same availability check
        /// as OnInsert.
        /// </summary>
        private async void OnInsertWizardWorktime(object sender, EventArgs args)
        {
            if (_lockDispoTime == false)
            {
                _lockDispoTime = true;
                ShowLoading();

                var jobList = await GetJobList(_data.SelectedDate, false);

                if (await CheckJobAvailability(jobList) == false)
                {
                    _lockDispoTime = false;
                    HideLoading();
                    return;
                }

                await Navigation.PushAsync(new PageDispoTimeEditWizard_NewWorktimeWithBreak1(_data, PageDispoTimeEditWizard_NewWorktimeWithBreak1.PageModes.INSERT_WIZARD_WORKTIME, jobList));

                ResetView();
                HideLoading();
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Entries last loaded by UpdateGrid; null until the first load.
        /// </summary>
        private ReportPersonsDetailList _rpdc;
        private ReportPersonDetail _contextMenuCurrentClickedItem;
        /// <summary>
        /// Built once in the constructor; its buttons call the OnContextMenuClick handlers.
        /// </summary>
        private SfPopupLayout contextMenu;

        #endregion

        /// <summary>
        /// Set at the start of each action handler and checked before any work, so taps made while
        /// an action is running are ignored. Cleared by the handlers, by ResetView, or on early
        /// returns.
        /// </summary>
        private bool _lockDispoTime = false;

        /// <summary>
        /// The work view is shown first; the view buttons change this.
        /// </summary>
        private ViewModes _viewMode = ViewModes.JobsWork;
    }
}
