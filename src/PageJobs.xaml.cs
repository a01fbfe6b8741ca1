/*
 * Shows the jobs of one selected day in a grouped Syncfusion data grid and opens a report or
 * detail page for a tapped job. The day lives in the shared DataManager's SelectedDate, which the
 * date picker, the previous/next/today buttons and DateChanged all write. UpdateGrid fetches that
 * day's list through GetJobList and switches between the grid and the "no jobs" label. A tap
 * either opens the whole-day report at once or, when the shift setting is on, stores the job and
 * shows a popup whose buttons pick a shift or the detail view.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using CYDARA.Storage;
using Plugin.DeviceInfo;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageJobs : PageBase
    {
        /// <summary>
        /// The list from the last UpdateGrid call; its Jobs collection is the grid's ItemsSource.
        /// </summary>
        JobList            _jobList;
        /// <summary>
        /// Set by OnGridTapped only when shifts are enabled and read by every context menu handler,
        /// so the tapped job survives until a popup button is pressed.
        /// </summary>
        Job                _contextMenuCurrentClickedItem;
        /// <summary>
        /// Built once in the constructor; its content template creates the action buttons wired to
        /// the OnContextMenuClick handlers.
        /// </summary>
        SfPopupLayout      contextMenu;

		public PageJobs(DataManager data)
		{
            _data = data;

			InitializeComponent();

            txtReportDate.HeaderBackgroundColor = _data.AppBarColor2;
            ButtonToday.BackgroundColor = _data.AccentColor;

            GridJobs.GridStyle = new DataGridStyle1();
            GridJobs.GroupCaptionTextFormat = "{Key}";
            GridJobs.GroupingMode = GroupingMode.Single;
            GridJobs.QueryCellStyle += GridJobs_QueryCellStyle;
            
            txtReportDate.HeaderBackgroundColor = Xamarin.Forms.Color.Accent;
            txtReportDate.HeaderTextColor = Xamarin.Forms.Color.White;
            txtReportDate.Date = _data.SelectedDate;

            // The button text also records which day is on screen, because UpdateView compares it
            // with SelectedDate using the same format string, so both format strings must stay
            // identical.
            btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");

            contextMenu = new SfPopupLayout();
            contextMenu.PopupView.HeaderTitle = "Aktionen";
            contextMenu.PopupView.HeightRequest = 290;
            contextMenu.PopupView.WidthRequest = 250;
            contextMenu.PopupView.ShowHeader = true;
            contextMenu.PopupView.ShowFooter = false;
            // The template is a factory, so the buttons are created and wired when the popup
            // builds its content, not while the constructor runs.
            contextMenu.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                var viewCell = new ViewCell();
                
                var sl = new StackLayout();
                sl.BackgroundColor = Xamarin.Forms.Color.White;
                
                var buttonEditEarly = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    TextColor = Xamarin.Forms.Color.Black,
                    Text = "Bericht Frühschicht öffnen"
                };
                buttonEditEarly.Clicked += OnContextMenuClickEditEarly;
                sl.Children.Add(buttonEditEarly);

                var buttonEditLate = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    TextColor = Xamarin.Forms.Color.Black,
                    Text = "Bericht Spätschicht öffnen"
                };
                buttonEditLate.Clicked += OnContextMenuClickEditLate;
                sl.Children.Add(buttonEditLate);

                var buttonEditNight = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    TextColor = Xamarin.Forms.Color.Black,
                    Text = "Bericht Nachtschicht öffnen"
                };
                buttonEditNight.Clicked += OnContextMenuClickEditNight;
                sl.Children.Add(buttonEditNight);

                // The divider width reads contextMenu.Width at the moment the template runs.
                sl.Children.Add(new BoxView { Color = Xamarin.Forms.Color.LightGray, WidthRequest = contextMenu.Width, HeightRequest = 1 });

                var buttonEditAll = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    TextColor = Xamarin.Forms.Color.Black,
                    Text = "Vollständigen Bericht öffnen"
                };
                buttonEditAll.Clicked += OnContextMenuClickEditAll;
                sl.Children.Add(buttonEditAll);

                sl.Children.Add(new BoxView { Color = Xamarin.Forms.Color.LightGray, WidthRequest = contextMenu.Width, HeightRequest = 1 });

                var buttonInfo = new Button
                {
                    HeightRequest = 40,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    TextColor = Xamarin.Forms.Color.Black,
                    Text = "Details anzeigen"
                };
                buttonInfo.Clicked += OnContextMenuClickInfo;
                sl.Children.Add(buttonInfo);

                viewCell.View = sl;
                return viewCell;
            });
        }

        public override async Task UpdateView()
        {
            await base.UpdateView();

            // A mismatch means SelectedDate was changed elsewhere since the page last showed it,
            // for example moved a day ahead; then only the picker and button are brought in line,
            // and UpdateGrid is called here only in the else branch, for an unchanged day.
            if (btnDate.Text != _data.SelectedDate.ToString("dddd, dd. MMM yyyy"))
            {
                txtReportDate.Date = _data.SelectedDate;
                btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");
            }
            else
            {
                await UpdateGrid();
            }

            OnAppearing();

            // -1 clears any fixed height so the layout sizes the grid again.
            GridJobs.HeightRequest = -1;
        }

        /// <summary>
        /// Handler for the picker's date change; besides UpdateView it is the only method in this
        /// class that reloads the grid.
        /// </summary>
        async void DateChanged(object sender, EventArgs args)
        {
            _data.SelectedDate = txtReportDate.Date;
            btnDate.Text = _data.SelectedDate.ToString("dddd, dd. MMM yyyy");
            
            await UpdateGrid();
        }

        async Task UpdateGrid()
        {
            _jobList = await GetJobList(_data.SelectedDate);

            GridJobs.ItemsSource = _jobList.Jobs;

            // If Jobs is null both comparisons are false and both the label and the grid are
            // hidden; an empty list shows the label and hides the grid.
            LabelNoJobs.IsVisible = _jobList.Jobs?.Count == 0;
            GridJobs.IsVisible = _jobList.Jobs?.Count > 0;
        }

        /// <summary>
        /// Like the next and previous buttons, this only moves the picker and SelectedDate; the
        /// method itself does not reload the grid.
        /// </summary>
        void OnGotoToday(object sender, EventArgs args)
        {
            txtReportDate.Date = _data.CurrentDate;
            _data.SelectedDate = txtReportDate.Date;
            
            txtReportDate.IsOpen = false;
        }

        void OnGotoNextDay(object sender, EventArgs args)
        {
            // Steps from the picker's current date, so a month or year boundary rolls over, e.g.
            // the last day of a month plus one gives the first of the next.
            txtReportDate.Date = txtReportDate.Date.AddDays(1);
            _data.SelectedDate = txtReportDate.Date;
        }

        void OnGotoPreviousDay(object sender, EventArgs args)
        {
            txtReportDate.Date = txtReportDate.Date.AddDays(-1);
            _data.SelectedDate = txtReportDate.Date;
        }

        void OnOpenDatePicker(object sender, EventArgs args)
        {
            txtReportDate.IsOpen = true;
        }

        private void GridJobs_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {

        }

        /// <summary>
        /// Switches the parent to its first tab and returns true so the back press is consumed;
        /// Parent must be a TabbedPage, or the cast throws.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((TabbedPage)Parent).CurrentPage = ((TabbedPage)Parent).Children[0];
            return true;
        }

        async void OnGridTapped(object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
        {
            // Any value other than "0", which is also the default when the key is missing, enables
            // the shift popup.
            if (_data.ConfigData.GetValue("cydara.dispotime.useshifts", "0") != "0")
            {
                // A row that is not a Job yields null here, so nothing is selected and no popup
                // appears.
                _contextMenuCurrentClickedItem = e.RowData as Models.Job;

                if (_contextMenuCurrentClickedItem != null)
                {
                    // Selecting the row lets Edit fall back to GridJobs.SelectedItem if the stored
                    // job is null.
                    GridJobs.SelectedItem = _contextMenuCurrentClickedItem;
                    contextMenu.Show(false);
                }
            } else
            {
                if (e.RowData != null)
                {
                    // Without shifts a tap goes straight to the whole-day report.
                    await Edit((Job) e.RowData, Shift.Shifts.ALLDAY);
                }
            }
        }

        async void OnContextMenuClickEditEarly(object sender, EventArgs args)
        {
            // Each popup handler closes the popup first and then acts on the job stored by
            // OnGridTapped.
            contextMenu.IsOpen = false;
            await Edit(_contextMenuCurrentClickedItem, Shift.Shifts.EARLY);
        }

        async void OnContextMenuClickEditLate(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            await Edit(_contextMenuCurrentClickedItem, Shift.Shifts.LATE);
        }

        async void OnContextMenuClickEditNight(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            await Edit(_contextMenuCurrentClickedItem, Shift.Shifts.NIGHT);
        }

        async void OnContextMenuClickEditAll(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            await Edit(_contextMenuCurrentClickedItem, Shift.Shifts.ALLDAY);
        }

        async void OnContextMenuClickInfo(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            // Unlike Edit, this has no fallback to the grid's selected item.
            await ShowJobInfo(_contextMenuCurrentClickedItem.jobid);
        }

        async Task Edit(Job selectedJob, Shift.Shifts shift)
        {
            // Covers calls where no job was stored, using the row OnGridTapped selected.
            if (selectedJob == null)
                selectedJob = (Job) GridJobs.SelectedItem;

            // The report opens for SelectedDate, not for a date taken from the job.
            await Navigation.PushAsync(new PageReport(_data, selectedJob, _data.SelectedDate, shift));
            // ResetView runs once PushAsync has pushed the report page.
            ResetView(false);
        }

        async void OnJobInfo_Clicked(object sender, EventArgs e)
        {
            var button = sender as SfButton;
            // The button's CommandParameter must hold a boxed int; any other type makes this
            // unboxing cast throw.
            var jobid = (int)button.CommandParameter;

            await ShowJobInfo(jobid);
        }

        async Task ShowJobInfo(int jobid)
        {
            // The single-job query re-reads the job from the server for the selected day, so a job
            // removed since the list loaded leads to the alert below; a failed query (null) has
            // already shown its error.
            var job = await GetJobList4Job(_data.SelectedDate, jobid);

            if (job != null && job.Jobs.Count > 0)
            {
                await Navigation.PushAsync(new PageJobInfo(_data, job.Jobs[0]));
            }
            else if (job != null)
            {
                await this.DisplayAlert("Auftrag nicht verfügbar", "Dieser Auftrag ist aktuell nicht verfügbar", "OK");
            }
        }

        async Task<JobList> GetJobList(DateTime d)
        {
            var jobList = new JobList();

            RequestGetJobList request = new RequestGetJobList(d, false, false, true, true, 0);

            // Network or XML errors are shown through HandleError and yield an empty JobList, so
            // the page shows "no jobs" after the alert instead of failing.
            try
            {
                Response resp = await request.SendRequest();

                // Any other response code keeps the empty list, so the page shows "no jobs"
                // without an alert.
                if (resp.response_code == "200")
                {
                    jobList = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
                }
            }
            catch (Exception e)
            {
                await HandleError(e);
            }

            return jobList;
        }

        async Task<JobList> GetJobList4Job(DateTime d, int jobid)
        {
            var jobList = new JobList();

            // Same request as GetJobList except for the first and fifth flags and the job id,
            // which ask for this one job.
            RequestGetJobList request = new RequestGetJobList(d, true, false, true, false, jobid);

            try
            {
                Response resp = await request.SendRequest();

                // A non-200 answer leaves an empty, non-null list, which ShowJobInfo reports as
                // unavailable.
                if (resp.response_code == "200")
                {
                    jobList = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
                }
            }
            catch (Exception e)
            {
                // Network or XML errors are shown here; null keeps the caller from also reporting
                // the job as unavailable.
                await HandleError(e);
                jobList = null;
            }

            return jobList;
        }

        /// <summary>
        /// ShowLoading and HideLoading override PageBase and only toggle the GridLoading overlay.
        /// </summary>
        public override void ShowLoading()
        {
            GridLoading.IsVisible = true;
        }

        public override void HideLoading()
        {
            GridLoading.IsVisible = false;
        }
    }
}
