/*
 * Loads away-time entries from the server for a window around the shared calendar date and shows
 * them as all-day appointments in a schedule control. The Today button, the schedule's
 * visible-dates event and view updates all set the date held in DataManager and then call
 * DateChanged. DateChanged fetches the list through GetAwayTimeList, refills the schedule's
 * appointment collection and moves the schedule back to that date. The holiday and sickness
 * buttons push a request page for the chosen entry type.
 */
using CYDARA.Controls;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using Syncfusion.SfSchedule.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace CYDARA {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAwaytimes : PageBase {
        // Felder

        private AwayTimeList _awayTimeList;

        /// <summary>
        /// Set only while the display mode is reassigned in DateChanged, so that any DateChanged
        /// call triggered in that span returns at once.
        /// </summary>
        private bool _isDateChanging = false;

        // Methoden
        public PageAwaytimes(DataManager data) {
            // The accent colour from DataManager is applied to the header's current date and day,
            // to today's month cell and to the current-time indicator.
            _data = data;
            InitializeComponent();
            ViewHeaderStyle viewHeaderStyle = new ViewHeaderStyle();
            viewHeaderStyle.CurrentDateTextColor = _data.AccentColor;
            viewHeaderStyle.CurrentDayTextColor = _data.AccentColor;
            MonthViewSettings monthSettings = new MonthViewSettings();
            monthSettings.TodayBackground = _data.AccentColor;
            ScheduleAwaytimes.Locale = "de";
            ScheduleAwaytimes.FirstDayOfWeek = 2;
            ScheduleAwaytimes.ViewHeaderStyle = viewHeaderStyle;
            ScheduleAwaytimes.MonthViewSettings = monthSettings;
            ScheduleAwaytimes.CurrentTimeIndicatorColor = _data.AccentColor;
        }

        /// <summary>
        /// Each view update reloads the away times for the stored calendar date.
        /// </summary>
        public override async System.Threading.Tasks.Task UpdateView() {
            await base.UpdateView();
            DateChanged();
        }

        /// <summary>
        /// Sends the user to the first tab instead of leaving; returning true consumes the back
        /// press.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            ((TabbedPage)Parent).CurrentPage = ((TabbedPage)Parent).Children[0];
            return true;
        }


        private void ButtonToday_Clicked(object sender, EventArgs e) {
            _data.CalendarDate = DateTime.Today;
            DateChanged();
        }


        private async void DateChanged() {
            if (_isDateChanging) return;
            // Appointment updates stay suspended while the collection is rebuilt and are resumed
            // on the main thread at the end, or in the error branch.
            ScheduleAwaytimes.SuspendAppointmentUpdate();
            try {
                await GetAwayTimeList(_data.CalendarDate);
            } catch (Exception e) {
                // When HandleError returns true, the calendar is rebuilt from the previously
                // loaded list; otherwise appointment updates are resumed before returning.
                if (!await HandleError(e)) { ScheduleAwaytimes.ResumeAppointmentUpdate(); return; }
            }
            // The first run creates the collection and binds it as the data source; later runs
            // clear and reuse that same instance.
            ScheduleAppointmentCollection appCollection = null;
            if (ScheduleAwaytimes.DataSource == null) {
                appCollection = new ScheduleAppointmentCollection();
                ScheduleAwaytimes.DataSource = appCollection;
            } else {
                appCollection = (ScheduleAppointmentCollection)ScheduleAwaytimes.DataSource;
                appCollection.Clear();
            }

            foreach (AwayTime at in _awayTimeList.AwayTimes) {
                ScheduleAppointment appointment = new ScheduleAppointment();
                appointment.Subject = at.category_description;
                // Start and end are parsed from the same date string and the entry is marked
                // all-day, so each entry covers one day.
                appointment.StartTime = DateTime.Parse(at.date);
                appointment.EndTime = DateTime.Parse(at.date);
                appointment.IsAllDay = true;
                // Entries whose basetype is "request" get a lighter blue than all other entries.
                if (at.basetype == "request") {
                    appointment.Color = Color.LightSkyBlue;
                } else {
                    appointment.Color = Color.LightSteelBlue;
                }
                appCollection.Add(appointment);
            }


            await Device.InvokeOnMainThreadAsync(() => {
                try {
                    // While the flag is set, any DateChanged raised by the display-mode change
                    // returns early instead of starting another reload.
                    _isDateChanging = true;
                    ScheduleAwaytimes.MonthViewSettings.AppointmentDisplayMode = AppointmentDisplayMode.Appointment;
                    _isDateChanging = false;
                    ScheduleAwaytimes.ResumeAppointmentUpdate();
                    ScheduleAwaytimes.MoveToDate = _data.CalendarDate.Date;
                } catch { }
            });
        }

        private async System.Threading.Tasks.Task GetAwayTimeList(DateTime d) {
            // Subtracting the day number gives the previous month's last day and adding one gives
            // the 1st; the window then starts ten days before that 1st.
            DateTime startDate = d.AddDays(-d.Day);
            startDate = startDate.AddDays(1);
            startDate = startDate.AddDays(-10);
            // The stop date is one month minus one day after the start, plus thirty days, so the
            // window spans roughly two months.
            DateTime stopDate = startDate.AddMonths(1);
            stopDate = stopDate.AddDays(-1);
            stopDate = stopDate.AddDays(30);
            RequestGetAwayTimes request = new RequestGetAwayTimes(startDate, stopDate);
            Response resp = await request.SendRequest();
            // The response code is compared as a string; any other code is thrown with its message
            // and handled in DateChanged.
            if (resp.response_code == "200") {
                _awayTimeList = (AwayTimeList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(AwayTimeList));
            } else {
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        private void OnScheduleVisibleDatesChangedAwayTimes(object sender, VisibleDatesChangedEventArgs e) {
            // Only reacts while this page is the selected tab.
            if (((TabbedPage)Parent).CurrentPage == this) {
                List<DateTime> dates = e.visibleDates;
                SfSchedule scheduleSender = (SfSchedule)sender;

                _data.CalendarDate = dates[0];
                // In month view the first visible date can be a trailing day of the previous
                // month, so adding ten days keeps the stored date inside the displayed month.
                if (scheduleSender.ScheduleView == ScheduleView.MonthView) _data.CalendarDate = _data.CalendarDate.AddDays(10);
                DateChanged();
            }
        }

        private void Schedule_CellTapped(object sender, CellTappedEventArgs e) {

        }

        private async void ButtonHoliday_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new PageAwayTimeRequest(_data, PageAwayTimeRequest.AwayTimeRequestTypes.HOLIDAY));
            // ResetView runs as soon as the request page has been pushed.
            ResetView(false);
        }

        private async void ButtonSickness_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new PageAwayTimeRequest(_data, PageAwayTimeRequest.AwayTimeRequestTypes.SICKNESS));
            ResetView(false);
        }


        /// <summary>
        /// Loading is shown by making the overlay grid visible and hidden again by HideLoading.
        /// </summary>
        public override void ShowLoading() {
            GridLoading.IsVisible = true;
        }

        public override void HideLoading() {
            GridLoading.IsVisible = false;
        }

    }
}
