/*
 * Handles the buttons and pickers of a page for editing a work-time entry for a job, with up to
 * two work intervals separated by a break. OK checks the selections and times, copies the form
 * values into _rpd and sends one request per filled interval, reusing the same _rpd with only its
 * begin and end changed. The four time buttons set _pickerMode before opening the shared
 * TimePicker, and TimePickerChanged uses that mode to decide which of the four stored times and
 * presence flags it updates. Delete sends the entry again marked as deleted, and the hardware back
 * button is routed to the cancel confirmation.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageDispoTimeEditWizard_NewWorktimeWithBreak1 : PageBase
    {
        #region Button Actions

        private async void OnOKPressed(object sender, EventArgs args)
        {
            if (_job == null)
            {
                await DisplayAlert("Auftrag nicht angegeben", "Bitte geben Sie den Auftrag an, für den Sie Leistung erfassen möchten.", "OK");
                return;
            }

            if (_personGroup == null)
            {
                await DisplayAlert("Tätigkeit nicht angegeben", "Bitte geben Sie die Tätigkeit an, für die Sie Leistung erfassen möchten.", "OK");
                return;
            }

            // Any result other than "ok" requires a problem description, and text made only of
            // whitespace counts as missing because it is trimmed before the comparison.
            if (((ReportPersonDetailResult) cmbResult.SelectedItem).ResultKey != "ok")
            {
                if (string.IsNullOrEmpty(txtProblems.Text) || txtProblems.Text.Trim() == "")
                {
                    await DisplayAlert("Mängelbeschreibung nicht angegeben", "Bitte geben Sie eine Beschreibung der Mängel ein, bevor Sie die Leistungserfassung abschließen.", "OK");
                    return;
                }
            }

            if (((ReportPersonDetailResult) cmbResult.SelectedItem).ResultKey != "ok")
            {
                if (string.IsNullOrEmpty(txtProblems.Text) || txtProblems.Text.Trim() == "")
                {
                    await DisplayAlert("Mängelbeschreibung fehlt", "Bitte geben Sie eine Beschreibung der Mängel ein, bevor Sie die Leistungserfassung abschließen.", "OK");
                    return;
                }
            }

            // The first interval needs both a start and an end. The non-short-circuit | evaluates
            // both flags, but either one missing blocks saving.
            if ((!_hasEmployeeFrom) | (!_hasEmployeeTo))
            {
                await DisplayAlert("Arbeitszeit fehlt", "Bitte geben Sie mindestens das erste Arbeitszeitintervall ein, bevor Sie die Leistungserfassung abschließen.", "OK");
                return;
            }

            // The second interval is optional but must be complete or empty. A start without an
            // end, or an end without a start, is rejected.
            if ((_hasEmployeeFrom2 && !_hasEmployeeTo2) || (!_hasEmployeeFrom2 && _hasEmployeeTo2))
            {
                await DisplayAlert("Arbeitszeit fehlt", "Bitte vervollständigen Sie das zweite Arbeitszeitintervall, bevor Sie die Leistungserfassung abschließen.", "OK");
                return;
            }

            _rpd.jobid = _job.jobid;
            _rpd.jobnumber = _job.jobnumber;
            // Besides filling _rpd, the job id, shift and person group are also written to _data
            // as its current values.
            _data.DispoTimeCurrentJobId = _job.jobid;
            _rpd.reportdate = _data.SelectedDate;
            _rpd.shift = (Shift) cmbShift.SelectedItem;
            _data.DispoTimeCurrentShift = _rpd.shift;
            // With no part selected, an empty guid is sent.
            if (cmbPart.SelectedItem != null)
            {
                _rpd.partguid = ((JobPositionPart) cmbPart.SelectedItem).guid;
            }
            else
            {
                _rpd.partguid = "";
            }

            _rpd.detailtype = (ReportPersonDetailType) cmbIntervalType.SelectedItem;
            _rpd.description = txtDescription.Text;
            _rpd.recommendations = txtRecommendations.Text;
            _rpd.is_outoforder_cause = txtIsOutOfOrderCause.Text;
            _rpd.problems = txtProblems.Text;

            // The TryParse result is ignored, so text that does not parse, such as "abc", leaves
            // value at 0 and 0 is sent.
            decimal.TryParse(txtValue.Text, out decimal value);

            _rpd.employee_value = value;
            _rpd.employee_way_licence_plate = txtLicensePlate.Text;
            // Maps the shown travel role to a short code. Any other text, including null, sends an
            // empty code.
            switch (txtKmType.Text)
            {
                case "Fahrer Firmenfahrzeug":
                    _rpd.employee_way_km = "kmc";
                    break;
                case "Fahrer Privatfahrzeug":
                    _rpd.employee_way_km = "kmp";
                    break;
                case "Beifahrer":
                    _rpd.employee_way_km = "kma";
                    break;
                default:
                    _rpd.employee_way_km = "";
                    break;
            }

            // The earlier null check has already returned when _personGroup is null, so this
            // branch runs whenever the method reaches this point.
            if (_personGroup != null)
            {
                _rpd.persongroupguid = _personGroup.Guid;
                _rpd.persongroupname = _personGroup.Name;
                _data.DispoTimeCurrentPersongroupGuid = _personGroup.Guid;
            }

            // Creates the result object on first use so that ResultKey can be assigned below.
            if (_rpd.result == null) _rpd.result = new ReportPersonDetailResult();

            // The stored key depends only on the selected item's position. The first item in the
            // DataSource becomes "ok" and every other item becomes "notok", whatever its own
            // ResultKey is.
            if (cmbResult.SelectedItem == ((ObservableCollection<ReportPersonDetailResult>) cmbResult.DataSource)[0])
            {
                _rpd.result.ResultKey = "ok";
            }
            else
            {
                _rpd.result.ResultKey = "notok";
            }

            // staffid stays 0 unless a person is chosen and either the job is a project-person job
            // or the config value "dispotime.treatallpersonsasprojectpersons" is "1".
            _rpd.staffid = 0;
            _rpd.is_outoforder = chkIsOutOfOrder.IsChecked.Value;

            if (_personGroupPerson != null
                && (_job.is_projectperson || _data.ConfigData.GetValue("dispotime.treatallpersonsasprojectpersons","") == "1")
               ) _rpd.staffid = _personGroupPerson.id;

            // The first request always carries the first interval.
            _rpd.employee_begin = _employeeFrom;
            _rpd.employee_end = _employeeTo;

            var trp = new TransferReportPersonDetails(_rpd);
            var req = new RequestSetDispotimeReportPersonDetails(trp);
            var resp = await req.SendRequest();
            // Any code other than "200" goes to HandleError and returns, which leaves the page
            // open with the form intact.
            if (resp.response_code != "200")
            {
                await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                return;
            }


            // The second request resends the same _rpd with only begin and end replaced, so all
            // other fields match the first entry. If the first send succeeded and this one fails,
            // the first entry has already been sent while the page stays open.
            if (_hasEmployeeFrom2)
            {
                _rpd.employee_begin = _employeeFrom2;
                _rpd.employee_end = _employeeTo2;
                trp = new TransferReportPersonDetails(_rpd);
                req = new RequestSetDispotimeReportPersonDetails(trp);
                resp = await req.SendRequest();
                if (resp.response_code != "200")
                {
                    await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                    return;
                }
            }

            await Navigation.PopAsync();
        }

        /// <summary>
        /// The page closes only when the user confirms with "Ja". Answering "Nein" leaves all edits
        /// in place.
        /// </summary>
        private async void OnCancelPressed(object sender, EventArgs args)
        {
            if (await DisplayAlert("Leistungserfassungs-Editor", "Möchten Sie die Bearbeitung wirklich abbrechen", "Ja", "Nein"))
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// The entry is marked deleted and sent again rather than removed locally. A failed send is
        /// shown through HandleError and the page stays open.
        /// </summary>
        private async void OnDeletePressed(object sender, EventArgs args)
        {
            if (await DisplayAlert("Leistungserfassung entfernen", "Soll dieser Leistungserfassungseintrag wirklich entfernt werden?", "Ja", "Nein"))
            {
                // Only the deletion flag and the date are refreshed. All other fields are sent as
                // _rpd currently holds them, so form edits not yet saved through OK are not
                // included.
                _rpd.is_deleted = true;
                _rpd.reportdate = _data.SelectedDate;
                var trp = new TransferReportPersonDetails(_rpd);
                var req = new RequestSetDispotimeReportPersonDetails(trp);
                var resp = await req.SendRequest();
                if (resp.response_code != "200")
                {
                    await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                    return;
                }

                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Formats the picked TimeSpan as two-digit hours and minutes, so 7 h 5 min becomes
        /// "07:05". The same format is read back by DateTime.Parse when a time button is pressed.
        /// </summary>
        private void TimePickerChanged(object sender, EventArgs args)
        {
            var selTime = TimePicker.Time.ToString("hh") + ":" + TimePicker.Time.ToString("mm");
            // Setting the presence flag here is what lets the OK validation accept the interval. A
            // _pickerMode that matches none of the cases stores nothing.
            switch (_pickerMode)
            {
                case PickerModes.TIMEFROM:
                    _employeeFrom = selTime;
                    _hasEmployeeFrom = true;
                    break;
                case PickerModes.TIMETO:
                    _employeeTo = selTime;
                    _hasEmployeeTo = true;
                    break;
                case PickerModes.TIMEFROM2:
                    _employeeFrom2 = selTime;
                    _hasEmployeeFrom2 = true;
                    break;
                case PickerModes.TIMETO2:
                    _employeeTo2 = selTime;
                    _hasEmployeeTo2 = true;
                    break;
            }

            // Refreshes the visible interval text after each change.
            UpdateWorktimeDisplay();
        }

        /// <summary>
        /// Presets the picker to the stored start, or to the current hour and minute when none is
        /// stored. The picker opens 200 ms after its Time has been set.
        /// </summary>
        private async void OnTimeFromPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMEFROM;
            if (_employeeFrom == null || _employeeFrom.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime dt = DateTime.Parse(_employeeFrom);
                TimePicker.Time = new TimeSpan(dt.Hour, dt.Minute, 0);
            }

            await Task.Delay(200);
            TimePicker.IsOpen = true;
        }

        /// <summary>
        /// Same as the start button, but for the first interval's end.
        /// </summary>
        private async void OnTimeToPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMETO;
            if (_employeeTo == null || _employeeTo.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime dt = DateTime.Parse(_employeeTo);
                TimePicker.Time = new TimeSpan(dt.Hour, dt.Minute, 0);
            }

            await Task.Delay(200);
            TimePicker.IsOpen = true;
        }

        /// <summary>
        /// The mode must be set before the picker opens, because TimePickerChanged reads it to
        /// decide where the picked time goes.
        /// </summary>
        private async void OnTimeFromPressed2(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMEFROM2;
            // The second-interval pickers start from the second interval's stored values, or from
            // the first interval's while the second is not set.
            string from = _hasEmployeeFrom2 ? _employeeFrom2 : _employeeFrom;
            if (from == null || from.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime dt = DateTime.Parse(from);
                TimePicker.Time = new TimeSpan(dt.Hour, dt.Minute, 0);
            }

            await Task.Delay(200);
            TimePicker.IsOpen = true;
        }

        /// <summary>
        /// Falls back to the first interval's end while no second end is set, in the same way as
        /// the second start button.
        /// </summary>
        private async void OnTimeToPressed2(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMETO2;
            string to = _hasEmployeeTo2 ? _employeeTo2 : _employeeTo;
            if (to == null || to.Equals(""))
            {
                TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                DateTime dt = DateTime.Parse(to);
                TimePicker.Time = new TimeSpan(dt.Hour, dt.Minute, 0);
            }

            await Task.Delay(200);
            TimePicker.IsOpen = true;
        }

        #endregion

        /// <summary>
        /// Returning true stops the default back navigation. The confirmation dialog then decides
        /// whether to pop, and its async handler is not awaited here.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            OnCancelPressed(null, null);
            return true;
        }

        /// <summary>
        /// Asks the server for the detail types for the job in _rpd, the selected date and the page
        /// mode as a string. Keys listed in the config value "cydara.dispotime.disabledetailkeys"
        /// are passed along with the request.
        /// </summary>
        private async Task<ReportPersonDetailTypeList> GetDispoTimeDetailTypes()
        {
            ReportPersonDetailTypeList detailtypes = new ReportPersonDetailTypeList();

            string mode = _pageMode.ToString();

            // Aus der config gelesene Typen, die nicht angezeigt werden sollen. Diese werden daher nicht ausgegeben.
            string disabletypes = _data.ConfigData.GetValue("cydara.dispotime.disabledetailkeys", "");

            RequestGetDispoTimeDetailTypes request = new RequestGetDispoTimeDetailTypes(_rpd.jobid, _data.SelectedDate,
                                                                                        mode, disabletypes);
            Response resp = await request.SendRequest();
            // A "200" response has its XML payload deserialized into the list. Any other code
            // throws PriteZoAPIException, which leaves handling to the caller.
            if (resp.response_code == "200")
            {
                // Class casten
                detailtypes = (ReportPersonDetailTypeList)
                                                Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(),
                                                                       typeof(ReportPersonDetailTypeList));
            }
            else throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);

            return detailtypes;
        }

        private void chkIsOutOfOrder_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // The cause field is shown only when the box is checked and the config value
            // "cydara.dispotime.allowworkresult" is "1"; the default "0" hides it.
            if (e.IsChecked == true)
            {
                sftIsOutOfOrderCause.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            }
            else
            {
                sftIsOutOfOrderCause.IsVisible = false;
            }
        }

        /// <summary>
        /// Only the presence flags are cleared; the stored time strings remain. With both flags
        /// false, OK skips the second request and the second-interval pickers fall back to the
        /// first interval's times.
        /// </summary>
        private void ButtonDelete2_Clicked(object sender, System.EventArgs e)
        {
            _hasEmployeeFrom2 = false;
            _hasEmployeeTo2 = false;
            UpdateWorktimeDisplay();
        }
    }
}
