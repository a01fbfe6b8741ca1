/*
 * Shows a form for entering or editing one part entry of a job's daily report, then sends it to
 * the server. The insert constructor builds a new part with a fresh GUID and can copy identifying
 * fields from an existing part. The edit constructor loads a given part and locks its shift and
 * part pickers. UpdateFields copies the model into the controls, and GetReportPartData copies the
 * controls back before sending or before opening the error-details page. Barcode scans and one
 * shared time picker write into the text fields, and _pickerMode tells the picker which time field
 * is its target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportPartEdit : PageBase
    {
        /// <summary>
        /// Set by OnTimeFromPressed or OnTimeToPressed and read by TimePickerChanged to choose
        /// which time field the single TimePicker writes to.
        /// </summary>
        private PickerModes _pickerMode;
        /// <summary>
        /// The part that GetReportPartData fills, ButtonOK sends and ButtonErrorDetails hands to
        /// the error-details page.
        /// </summary>
        private ReportPart _reportPart;
        private Job _job;
        private Report _rep;
        private PageModes _pageMode = PageModes.INSERT;

        /// <summary>
        /// Insert path: the new part starts with empty strings, the EARLY shift and empty lists, so
        /// GetReportPartData can Clear and Add without null checks. With isClone, clonedPart must
        /// be non-null, and only the part identity, shift and the four tracking numbers are copied;
        /// counts, notes, times and check instructions start blank.
        /// </summary>
        public PageReportPartEdit(DataManager data, Job job, Report rep, bool isClone = false, ReportPart clonedPart = null)
        {
            _data = data;
            _job = job;
            _rep = rep;
            _reportPart = new ReportPart(Guid.NewGuid().ToString(), "", "", Shift.Shifts.EARLY);
            _reportPart.ErrorDetails = new List<ErrorDetail>();
            _reportPart.CheckInstructions = new List<CheckInstruction>();
            if (isClone)
            {
                _reportPart.partnumber1 = clonedPart.partnumber1;
                _reportPart.partnumber2 = clonedPart.partnumber2;
                _reportPart.shift.ShiftValue = clonedPart.shift.ShiftValue;
                _reportPart.partguid = clonedPart.partguid;
                _reportPart.part_chargenumber = clonedPart.part_chargenumber;
                _reportPart.part_containernumber = clonedPart.part_containernumber;
                _reportPart.part_deliverynumber = clonedPart.part_deliverynumber;
                _reportPart.part_serialnumber = clonedPart.part_serialnumber;
            }
            _pageMode = PageModes.INSERT;

            InitializeComponent();
            SetTitle("Werkteil", "Bericht");

            cmbJob.Text = _job.JobNumberAndTitle + " (" + _job.clientname + ")";
            cmbJob.IsEnabled = false;
            // The "dddd" and "MMMM" parts produce full weekday and month names in the current
            // culture.
            txtDate.Text = Convert.ToDateTime(_rep.date).ToString("dddd, dd. MMMM yyyy");
            txtDate.IsReadOnly = true;

            // These Shift objects are created here, so a stored shift is matched by its value, not
            // by reference.
            ObservableCollection<Shift> shifts = new ObservableCollection<Shift>();
            shifts.Add(new Shift(Shift.Shifts.EARLY));
            shifts.Add(new Shift(Shift.Shifts.LATE));
            shifts.Add(new Shift(Shift.Shifts.NIGHT));
            cmbShift.DataSource = shifts;
            cmbShift.DisplayMemberPath = "DisplayName";
            // Defaults to EARLY, then picks the shift whose int value equals the report's shift;
            // if the report holds LATE's value, LATE is selected. On save this selection replaces
            // any shift copied from a cloned part.
            cmbShift.SelectedItem = shifts[0];
            foreach (Shift shift in shifts)
            {
                if ((int)shift.ShiftValue == _rep.shift)
                {
                    cmbShift.SelectedItem = shift;
                    break;
                }
            }

            cmbCheckinstruction.DataSource = _job.CheckInstructions;
            cmbCheckinstruction.DisplayMemberPath = "fullname";

            cmbPart.DataSource = _job.Parts;
            cmbPart.DisplayMemberPath = "displayname";
            // Leaves no part selected when the job has no parts.
            if (_job.Parts.Count > 0) cmbPart.SelectedIndex = 0;
            // Finds the position of the cloned part's GUID in the job's parts; if it is absent,
            // the index 0 set above stays.
            if (isClone)
            {
                int index = 0;
                foreach (JobPositionPart part in _job.Parts)
                {
                    if (part.guid == _reportPart.partguid)
                    {
                        cmbPart.SelectedIndex = index;
                        break;
                    }
                    index++;
                }
            }

            // In insert mode the text fields show blanks, or only the copied tracking numbers when
            // cloning.
            UpdateFields();
        }

        /// <summary>
        /// Edit path: shift and part are shown but disabled, so only counts, numbers, notes, times
        /// and the check instruction can change.
        /// </summary>
        public PageReportPartEdit(DataManager data, Job job, Report rep, ReportPart reportPart)
        {
            _data = data;
            _job = job;
            _rep = rep;
            _reportPart = reportPart;
            _pageMode = PageModes.EDIT;

            InitializeComponent();
            SetTitle("Werkteil", "Bericht");

            cmbJob.Text = _job.JobNumberAndTitle + " (" + _job.clientname + ")";
            cmbJob.IsEnabled = false;
            txtDate.Text = Convert.ToDateTime(_rep.date).ToString("dddd, dd. MMMM yyyy");
            txtDate.IsReadOnly = true;

            ObservableCollection<Shift> shifts = new ObservableCollection<Shift>();
            shifts.Add(new Shift(Shift.Shifts.EARLY));
            shifts.Add(new Shift(Shift.Shifts.LATE));
            shifts.Add(new Shift(Shift.Shifts.NIGHT));
            cmbShift.DataSource = shifts;
            cmbShift.DisplayMemberPath = "DisplayName";
            cmbShift.SelectedItem = shifts[0];
            bool found;
            foreach (Shift shift in shifts)
            {
                if (shift.ShiftValue == _reportPart.shift.ShiftValue)
                {
                    cmbShift.SelectedItem = shift;
                    break;
                }
            }
            cmbShift.IsEnabled = false;

            found = false;
            cmbCheckinstruction.DataSource = _job.CheckInstructions;
            cmbCheckinstruction.DisplayMemberPath = "fullname";
            // Only the part's first check instruction is matched. If its GUID is not in the job's
            // list, the first entry is selected; if the part has none, nothing is selected.
            if (_reportPart.CheckInstructions.Count > 0)
            {
                foreach (CheckInstruction instruction in _job.CheckInstructions)
                {
                    if (instruction.guid == _reportPart.CheckInstructions[0].guid)
                    {
                        cmbCheckinstruction.SelectedItem = instruction;
                        found = true;
                        break;
                    }
                }
                if (!found) cmbCheckinstruction.SelectedIndex = 0;
            }

            found = false;
            cmbPart.DataSource = _job.Parts;
            cmbPart.DisplayMemberPath = "displayname";
            foreach (JobPositionPart part in _job.Parts)
            {
                if (part.guid == _reportPart.partguid)
                {
                    cmbPart.SelectedItem = part;
                    found = true;
                    break;
                }
            }
            // Falls back to the first job part when the stored part GUID is not among the job's
            // parts.
            if (!found) cmbPart.SelectedIndex = 0;
            cmbPart.IsEnabled = false;

            UpdateFields();
        }

        /// <summary>
        /// Copies model values into the text controls only; the pickers are set by the
        /// constructors, and GetReportPartData does the reverse copy.
        /// </summary>
        private void UpdateFields()
        {
            cmbPartContainerNumber.Text = _reportPart.part_containernumber;
            cmbPartSerialNumber.Text = _reportPart.part_serialnumber;
            cmbPartChargeNumber.Text = _reportPart.part_chargenumber;
            cmbPartDeliveryNumber.Text = _reportPart.part_deliverynumber;
            txtPartNotes.Text = _reportPart.part_notes;
            txtChecked.Text = _reportPart.count_checked.ToString();
            txtOK.Text = _reportPart.count_ok.ToString();
            txtNotOK.Text = _reportPart.count_notok.ToString();
            txtReworked.Text = _reportPart.count_reworked.ToString();
            txtReworkedOK.Text = _reportPart.count_reworked_ok.ToString();
            txtFailed.Text = _reportPart.count_failed.ToString();
            // The times are kept as the strings TimePickerChanged writes, such as "07:05".
            cmdTimeFrom.Text = _reportPart.datestart;
            cmdTimeTo.Text = _reportPart.dateend;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Leaves the page only after the user confirms. OnBackButtonPressed also routes here, with
        /// null arguments.
        /// </summary>
        private async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Werkteile-Erfassung", "Möchten Sie die Bearbeitung wirklich abbrechen", "Ja", "Nein"))
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Copies the controls into the part and sends it with the report's job id and date. A
        /// thrown exception or a response code other than "200" goes to HandleError and keeps the
        /// page open; only success pops the page.
        /// </summary>
        private async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            GetReportPartData();
            RequestSetDispotimeReportPart req = new RequestSetDispotimeReportPart(_reportPart, _rep.jobid, Convert.ToDateTime(_rep.date), false);
            Response resp;
            try
            {
                resp = await req.SendRequest();
            }
            catch (Exception ex)
            {
                // Without a data connection the request throws; the edits stay on screen as well.
                await HandleError(ex);
                return;
            }
            if (resp.response_code != "200")
            {
                // The server's code and message are wrapped in an exception so they go through the
                // same error handling as a failed send.
                HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                return;
            }
            await Navigation.PopAsync();
        }

        /// <summary>
        /// The selected job part overwrites the part GUID, both part numbers and the description.
        /// The shift becomes the selected Shift object from the picker.
        /// </summary>
        private void GetReportPartData()
        {
            JobPositionPart part = (JobPositionPart)cmbPart.SelectedItem;
            _reportPart.partguid = part.guid;
            _reportPart.partnumber1 = part.partnumber1;
            _reportPart.partnumber2 = part.partnumber2;
            _reportPart.description = part.description;
            _reportPart.shift = (Shift)cmbShift.SelectedItem;
            // An empty or non-numeric count field, or one outside the int range, counts as 0.
            _reportPart.count_checked = int.TryParse(txtChecked.Text, out int count) ? count : 0;
            _reportPart.count_ok = int.TryParse(txtOK.Text, out count) ? count : 0;
            _reportPart.count_notok = int.TryParse(txtNotOK.Text, out count) ? count : 0;
            _reportPart.count_reworked = int.TryParse(txtReworked.Text, out count) ? count : 0;
            _reportPart.count_reworked_ok = int.TryParse(txtReworkedOK.Text, out count) ? count : 0;
            _reportPart.count_failed = int.TryParse(txtFailed.Text, out count) ? count : 0;
            _reportPart.part_containernumber = cmbPartContainerNumber.Text;
            _reportPart.part_serialnumber = cmbPartSerialNumber.Text;
            _reportPart.part_chargenumber = cmbPartChargeNumber.Text;
            _reportPart.part_deliverynumber = cmbPartDeliveryNumber.Text;
            _reportPart.part_notes = txtPartNotes.Text;
            _reportPart.datestart = cmdTimeFrom.Text;
            _reportPart.dateend = cmdTimeTo.Text;
            // Replacing the list leaves zero or one check instruction; any further instructions an
            // edited part had are dropped.
            _reportPart.CheckInstructions.Clear();
            if (cmbCheckinstruction.SelectedItem != null)
            {
                _reportPart.CheckInstructions.Add((CheckInstruction)cmbCheckinstruction.SelectedItem);
            }
        }

        /// <summary>
        /// Returning true stops the default back navigation, so the page closes only through a
        /// confirmed cancel.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ButtonCancel_Clicked(null, null);
            return true;
        }

        /// <summary>
        /// All four scan buttons share Scan; the scope string picks which field receives the
        /// result.
        /// </summary>
        private async void ButtonScanPartContainerNumber_Clicked(object sender, EventArgs e)
        {
            Scan("containernumber");
        }

        private async void ButtonScanPartSerialNumber_Clicked(object sender, EventArgs e)
        {
            Scan("serialnumber");
        }

        private async void ButtonScanPartChargeNumber_Clicked(object sender, EventArgs e)
        {
            Scan("chargenumber");
        }

        private async void ButtonScanPartDeliveryNumber_Clicked(object sender, EventArgs e)
        {
            Scan("deliverynumber");
        }

        /// <summary>
        /// Pushes a ZXing scanner page. On a result it stops scanning, then pops the scanner and
        /// writes the text into the field chosen by scope; an unknown scope pops without writing
        /// anything.
        /// </summary>
        private async void Scan(string scope)
        {
            ZXingScannerPage scanPage = new ZXingScannerPage(null, null);
            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;
                // Navigation and control updates run on the main thread because the scan callback
                // is not guaranteed to run there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopAsync();
                    switch (scope)
                    {
                        case "containernumber":
                            cmbPartContainerNumber.Text = result.Text;
                            break;
                        case "serialnumber":
                            cmbPartSerialNumber.Text = result.Text;
                            break;
                        case "chargenumber":
                            cmbPartChargeNumber.Text = result.Text;
                            break;
                        case "deliverynumber":
                            cmbPartDeliveryNumber.Text = result.Text;
                            break;
                    }
                });
            };
            scanPage.BackgroundColor = BackgroundColor;
            scanPage.Title = "Barcode/QR-Code scannen";
            // The result handler is attached before the scanner is pushed, so no result arrives
            // without a handler.
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// Saves the current control values into the part first, so the error-details page works on
        /// the same object with up-to-date data.
        /// </summary>
        private async void ButtonErrorDetails_Clicked(object sender, EventArgs e)
        {
            GetReportPartData();
            await Navigation.PushAsync(new PageReportPartEditErrorDetails(_data, _job, _rep, _reportPart));
        }

        /// <summary>
        /// Starts the picker at the field's time, so "07:30" gives 07:30, or at the current time
        /// with seconds dropped when the field is empty. It calls TimePickerChanged directly so the
        /// field is filled even if the user closes the picker without changing it.
        /// </summary>
        private void OnTimeFromPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMEFROM;
            if (cmdTimeFrom.Text == null || cmdTimeFrom.Text.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime time = DateTime.Parse(cmdTimeFrom.Text);
                TimePicker.Time = new TimeSpan(time.Hour, time.Minute, 0);
            }
            TimePicker.CancelAnimations();
            TimePickerChanged(TimePicker, new EventArgs());
            TimePicker.IsOpen = true;
        }

        /// <summary>
        /// Same as OnTimeFromPressed, but targets the end time.
        /// </summary>
        private void OnTimeToPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMETO;
            if (cmdTimeTo.Text == null || cmdTimeTo.Text.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime time = DateTime.Parse(cmdTimeTo.Text);
                TimePicker.Time = new TimeSpan(time.Hour, time.Minute, 0);
            }
            TimePicker.CancelAnimations();
            TimePickerChanged(TimePicker, new EventArgs());
            TimePicker.IsOpen = true;
        }

        /// <summary>
        /// An empty field makes OnTimeFromPressed start from the current time again.
        /// </summary>
        private void ButtonClearTimeFrom_Clicked(object sender, EventArgs args)
        {
            cmdTimeFrom.Text = "";
        }

        private void ButtonClearTimeTo_Clicked(object sender, EventArgs args)
        {
            cmdTimeTo.Text = "";
        }

        /// <summary>
        /// Writes two-digit hours and minutes into the field _pickerMode selects; a TimeSpan of 7 h
        /// 5 min gives "07:05".
        /// </summary>
        private void TimePickerChanged(object sender, EventArgs args)
        {
            string time = TimePicker.Time.ToString("hh") + ":" + TimePicker.Time.ToString("mm");
            switch (_pickerMode)
            {
                case PickerModes.TIMEFROM:
                    cmdTimeFrom.Text = time;
                    break;
                case PickerModes.TIMETO:
                    cmdTimeTo.Text = time;
                    break;
            }
        }

        /// <summary>
        /// Needs a selected instruction. The subtitle is its full name, cut to 400 characters plus
        /// "..." when longer, then two HTML line breaks and the job title in italics. An empty name
        /// gives only the italic title. The file browser is opened for the "checkinstructions"
        /// category, keyed by job id and instruction GUID.
        /// </summary>
        private async void ButtonBrowseFiles4Checkinstruction_Clicked(object sender, EventArgs e)
        {
            if (cmbCheckinstruction.SelectedItem == null)
            {
                await DisplayAlert("Keine Arbeits-/Prüfanweisung ausgewählt", "Bitte wählen Sie zunächst eine Arbeits- oder Prüfanweisung aus, bevor Sie die zugehörigen Dokumente zur Auswahl anzeigen.", "OK");
                return;
            }
            CheckInstruction instruction = (CheckInstruction)cmbCheckinstruction.SelectedItem;
            string subtitle = instruction.fullname;
            if (subtitle.Length > 400) subtitle = subtitle.Substring(0, 400) + "...";
            if (subtitle.Length > 0) subtitle += "<br/><br/>";
            subtitle = subtitle + "<i>" + _job.JobNumberAndTitle + "</i>";
            await Navigation.PushAsync(new PageFileBrowser(_data, "checkinstructions", _job.jobid.ToString(), instruction.guid, "", "Dateien zur Arbeits-/Prüfanweisung", subtitle));
        }
    }
}
