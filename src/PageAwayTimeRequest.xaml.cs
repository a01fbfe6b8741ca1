/*
 * Records a holiday or sickness absence as a start and end date plus a description, and submits
 * it. One shared date picker serves both date labels, and the dateSelector field records which
 * date it will write to. Every change to a date goes through UpdateDates so the labels match. On
 * submit, a RequestSetAwayTimes is sent. A "200" response closes the page; any other code is
 * handled as an error and the page stays open.
 */
using CYDARA.Storage;
using System;
using CYDARA.Network.Requests;
using CYDARA.Models;
using CYDARA.Utils;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Pickers;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using Syncfusion.XForms.PopupLayout;
using System.IO.IsolatedStorage;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageAwayTimeRequest : PageBase
    {
        public enum AwayTimeRequestTypes
        {
            HOLIDAY = 1,
            SICKNESS = 2
        }
        /// <summary>
        /// 1 means the start date; any other value means the end date. It starts at 0, so before
        /// either label is tapped, the picker and the Today button change the end date.
        /// </summary>
        private int dateSelector;
        private AwayTimeRequestTypes _awayTimeType;

        private DateTime _date1;
        private DateTime _date2;

        /// <summary>
        /// Both dates start as today, so an untouched request covers a single day.
        /// </summary>
        public PageAwayTimeRequest(CYDARA.Storage.DataManager data, AwayTimeRequestTypes requestType)
        {
            _data = data;

            InitializeComponent();
            SetTitle("Fehlzeit erfassen", "");

            _awayTimeType = requestType;

            switch (requestType)
            {
                case AwayTimeRequestTypes.HOLIDAY:
                    LabelCaption.Text = "Urlaubsantrag einreichen";
                    break;
                case AwayTimeRequestTypes.SICKNESS:
                    LabelCaption.Text = "Krankmeldung einreichen";
                    break;
            }

            _date1 = DateTime.Today;
            _date2 = DateTime.Today;

            UpdateDates();
        }

        /// <summary>
        /// The labels are not bound to the fields, so this must run after every change to _date1 or
        /// _date2.
        /// </summary>
        private void UpdateDates()
        {
            DateFrom.Text = "von " + _date1.ToString("dd.MM.yyyy");
            DateTo.Text = "bis " + _date2.ToString("dd.MM.yyyy");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        private void DateToTapped(object sender, EventArgs e)
        {
            dateSelector = 2;
            txtReportDate.IsOpen = true;
        }

        private async void DateFromTapped(object sender, EventArgs e)
        {
            dateSelector = 1;
            txtReportDate.IsOpen = true;
        }

        /// <summary>
        /// Writes to the date chosen by the label most recently tapped.
        /// </summary>
        private void txtReportDate_DateSelected(object sender, Syncfusion.XForms.Pickers.DateChangedEventArgs e)
        {
            if (dateSelector == 1)
            {
                _date1 = txtReportDate.Date;
            }
            else
            {
                _date2 = txtReportDate.Date;
            }

            UpdateDates();
        }
        
        private async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            // Every type other than SICKNESS is sent as "holiday".
            string cat = "holiday";
            if (_awayTimeType == AwayTimeRequestTypes.SICKNESS)
                cat = "sickness";

            RequestSetAwayTimes req = new RequestSetAwayTimes(_date1, _date2, cat, txtDescription.Text);
            Response resp = await req.SendRequest();
            if (resp.response_code != "200")
            {
                // The response code is parsed as a 16-bit number to build the exception.
                HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                return;
            }

            await Navigation.PopAsync();
        }

        private async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Fehlzeit erfassen", "Möchten Sie die Einreichung wirklich abbrechen", "Ja", "Nein"))
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Resets whichever date dateSelector currently points to, by the same rule as the picker.
        /// </summary>
        private void ButtonToday_Clicked(object sender, EventArgs e)
        {
            if (dateSelector == 1)
            {
                _date1 = DateTime.Today;
            }
            else
            {
                _date2 = DateTime.Today;
            }

            UpdateDates();
        }
    }
}
