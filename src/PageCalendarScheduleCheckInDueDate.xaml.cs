using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCalendarScheduleCheckInDueDate : PageBase
    {
        enum PickerModes { TIMEFROM, TIMETO }

        private CYDARA.Models.ScheduleDueDate _dueDate;
        private string _from;
        private string _to;
        private PickerModes _pickerMode;

        public PageCalendarScheduleCheckInDueDate(DataManager data, CYDARA.Models.ScheduleDueDate dueDate)
        {
            _data = data;

            _dueDate = dueDate;

            // Oberfläche laden
            InitializeComponent();
            this.SetTitle("Einsatzbuchung", "");


            // Builds a text like "1234 - Client - Item". The client and item names are added only
            // when they are non-empty after trimming, and " - " goes between parts only when text
            // already precedes.
            string info = _dueDate.jobnumber.Trim();
            if (_dueDate.clientname != null)
            {
                if (_dueDate.clientname.Trim() != "")
                {
                    if (info != "") info += " - ";
                    info += _dueDate.clientname.Trim();
                }
            }
            if (_dueDate.ccmitemname != null)
            {
                if (_dueDate.ccmitemname.Trim() != "")
                {
                    if (info != "") info += " - ";
                    info += _dueDate.ccmitemname.Trim();
                }
            }

            LabelInfo.Text = info;
            LabelDate.Text = "Ursprünglich geplant am: " + DateTime.Parse(_dueDate.date).ToString("dd. MMMM yyyy");
            // Start defaults to the current time and end to one hour later, both in "HH:mm" as
            // later parsed on OK.
            _from = DateTime.Now.ToString("HH:mm");
            _to = DateTime.Now.AddHours(1).ToString("HH:mm");
            cmdTimeFrom.Text = "von " + _from;
            cmdTimeTo.Text = "bis " + _to;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        private async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            // The booking day comes from the first ten characters of the due date. Both times are
            // attached to that day, e.g. the date prefix plus " 14:30:00"; an end before the start
            // (e.g. the default end after 23:00) lies past midnight, on the next day.
            DateTime dateFrom = DateTime.Parse(_dueDate.date.Substring(0, 10) + " " + _from + ":00");
            DateTime dateTo = DateTime.Parse(_dueDate.date.Substring(0, 10) + " " + _to + ":00");
            if (dateTo < dateFrom) dateTo = dateTo.AddDays(1);
            var req = new CYDARA.Network.Requests.RequestSetScheduleDueDateRequest(dateFrom, dateTo, _dueDate);
            CYDARA.Models.Response resp;
            try
            {
                resp = await req.SendRequest();
            }
            catch (Exception ex)
            {
                // No network or offline mode: the error is shown and the page stays open.
                await HandleError(ex);
                return;
            }
            if (resp.response_code != "200")
            {
                // Convert.ToInt16 throws if the response code is not a number that fits in a
                // short.
                await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                return;
            }


            // Im NavigationStack 2 Rücksprünge machen, so dass wir bei der DueDate Seite herauskommen
            for (int counter = 1; counter < 2; counter++)
            {
                // The loop body runs exactly once. It removes the list page directly beneath this
                // one, so the PopAsync that follows lands two levels back. Opened from a request in
                // the calendar, the calendar lies beneath and the PopAsync alone returns to it.
                if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 2] is PageCalendarScheduleCheckInDueDates)
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }

            await Navigation.PopAsync();
        }

        private void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }



        async void OnTimeFromTapped(object sender, EventArgs e)
        {
            // The picker is shared, so this mode decides which field TimeSelected writes to.
            _pickerMode = PickerModes.TIMEFROM;

            if (_from == null || _from.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);    
            }
            else
            {
                // This parses the "HH:mm" text to preset the picker to the current value.
                DateTime dd = DateTime.Parse(_from);
                TimePicker.Time = new TimeSpan(dd.Hour, dd.Minute, 0);
            }
            await Task.Delay(200);
            TimePicker.IsOpen = true;
        }

        async void OnTimeToTapped(object sender, EventArgs e)
        {
            _pickerMode = PickerModes.TIMETO;

            if (_to == null || _to.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime dd = DateTime.Parse(_to);
                TimePicker.Time = new TimeSpan(dd.Hour, dd.Minute, 0);
            }

            await Task.Delay(200);
            TimePicker.IsOpen = true;

        }

        private void TimePicker_TimeSelected(object sender, Syncfusion.XForms.Pickers.TimeChangedEventArgs e)
        {
            // The TimeSpan format "hh" gives the hour component from 00 to 23, not a 12-hour clock
            // value. So 14:05 is stored as "14:05" even though the picker displays AM/PM.
            string v = TimePicker.Time.ToString("hh") + ":" + TimePicker.Time.ToString("mm");

            switch (_pickerMode)
            {
                case PickerModes.TIMEFROM:
                    cmdTimeFrom.Text = "von " + v;
                    _from = v;
                    break;
                case PickerModes.TIMETO:
                    cmdTimeTo.Text = "bis " + v;
                    _to = v;
                    break;
            }

        }

    }


}
