/*
 * Xamarin.Forms page code for creating, starting, stopping or editing one ReportPersonDetail time
 * record held in _rpd. One constructor seeds a new record from the DataManager's current values;
 * the other edits an existing record and locks its assignment combos. Both fill the shift and
 * result combos, call UpdateResult and finish with UpdateJob. OnJobSelected writes the chosen job
 * into _rpd, rebuilds the staff list, loads detail types asynchronously and ends in UpdatePart.
 * OnStaffSelected writes the chosen person's id back into _rpd.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CYDARA.Models;
using CYDARA.Storage;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PageDispoTimeEdit : PageBase
    {
        /// <summary>
        /// Only INSERT and START get their own setup in the new-record constructor. The edit
        /// constructor treats STOP, STOP4START and STOPALL as completing and locks fields for
        /// START4STOP, START4STOPALL and STOP.
        /// </summary>
        public enum PageModes { INSERT, START, START4STOP, START4STOPALL, STOP, STOP4START, STOPALL, EDIT }
        /// <summary>
        /// When set, UpdateJob lists presence jobs instead of work jobs, and the new-record
        /// constructor neither copies the DataManager's current values nor offers shifts.
        /// </summary>
        readonly bool _isPresenceMode = false;
        PickerModes _pickerMode;
        /// <summary>
        /// Readable times shown on the time buttons after the "Von: " and "Bis: " prefixes; for
        /// INSERT both are the current time as HH:mm.
        /// </summary>
        string _employeeFrom, _employeeTo;
        /// <summary>
        /// True while _employeeTo holds the "Jetzt" prompt text instead of a time, which happens
        /// only in the completing modes.
        /// </summary>
        bool _employeeToNotSet = false;

        ReportPersonDetailTypeList _dispoTimeDetailTypes;
        ReportPersonsDetailList _rpdc;
        Job _job;
        JobList _jobList;
        PersonGroup _personGroup;
        PageModes _pageMode;

        /// <summary>
        /// The record being built or edited; the constructors and handlers write jobid, jobnumber,
        /// staffid, shift and result into it.
        /// </summary>
        ReportPersonDetail _rpd;

        /// <summary>
        /// Persons gathered from all person groups of the selected job, each id kept once.
        /// </summary>
        List<PersonGroupPerson> _personGroupPersons;
        PersonGroupPerson _personGroupPerson;

        /// <summary>
        /// Builds a fresh record. Job, staff, person group and shift are copied from the
        /// DataManager only outside presence mode and only when set; a job id of 0 or an empty guid
        /// counts as unset.
        /// </summary>
        public PageDispoTimeEdit (DataManager data, PageModes pageMode, JobList jobList, ReportPersonsDetailList rpdc, bool isPresenceMode = false)
        {
            _data = data;
            _pageMode = pageMode;
            _jobList = jobList;
            _rpdc = rpdc;
            _rpd = new ReportPersonDetail ();
            _isPresenceMode = isPresenceMode;

            if (!isPresenceMode && _data.DispoTimeCurrentJobId != 0)
                _rpd.jobid = _data.DispoTimeCurrentJobId;
            if (!isPresenceMode && _data.DispoTimeCurrentStaffId != 0)
                _rpd.staffid = _data.DispoTimeCurrentStaffId;
            if (!isPresenceMode && _data.DispoTimeCurrentPersongroupGuid != "")
                _rpd.persongroupguid = _data.DispoTimeCurrentPersongroupGuid;
            if (!isPresenceMode && _data.DispoTimeCurrentShift != null)
                _rpd.shift = _data.DispoTimeCurrentShift;

            // Runs in every mode, so a record without a seeded staff id gets the current user's id
            // from the "currentuserid" app property.
            if (_rpd.staffid == 0)
                _rpd.staffid = (int)_data.GetAppProperty ("currentuserid");

            // Controls exist only after InitializeComponent, so every line below that touches them
            // must follow it.
            InitializeComponent ();

            ButtonDate.Text = _data.SelectedDate.ToString ("ddd, dd. MMM yyyy");
            ButtonOK.BackgroundColor = _data.AccentColor;
            ButtonCancel.BackgroundColor = _data.AccentColor;

            // Collapses grid row 1 to zero height so it takes no space.
            GridLayout.RowDefinitions [1].Height = 0;

            sftStaff.IsVisible = false;

            // Modes other than INSERT and START keep the texts and colors set above and in XAML.
            switch (pageMode) {
            case PageModes.INSERT:
                _employeeFrom = DateTime.Now.ToString ("HH:mm");
                _employeeTo = DateTime.Now.ToString ("HH:mm");
                cmdTimeFrom.Text = "Von: " + _employeeFrom;
                cmdTimeTo.Text = "Bis: " + _employeeTo;

                SetTitle ("Leistungsdaten erfassen");
                break;
            case PageModes.START:
                SetTitle ("Leistungserfassung starten");
                ButtonOK.BackgroundColor = Color.FromHex ("#7c7");
                ButtonOK.Text = "Starten";
                sftResult.IsVisible = false;
                break;
            }

            // Any configured value other than "0" enables shifts, but presence mode never shows
            // them.
            var useShifts = !isPresenceMode && _data.ConfigData.GetValue("cydara.dispotime.useshifts", "0") != "0";
            if (useShifts) {
                sftShift.IsVisible = true;
                cmbShift.IsVisible = true;

                var shifts = new ObservableCollection<Shift> ();
                shifts.Add (new Shift (Shift.Shifts.EARLY));
                shifts.Add (new Shift (Shift.Shifts.LATE));
                shifts.Add (new Shift (Shift.Shifts.NIGHT));
                cmbShift.DataSource = shifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                // Matches on ShiftValue; if no entry matches, no shift is selected.
                foreach (var shift in shifts)
                    if (shift.ShiftValue == _rpd.shift.ShiftValue)
                    {
                        cmbShift.SelectedItem = shift;
                        break;
                    }
            } else {
                // allow only early shift
                sftShift.IsVisible = false;
                cmbShift.IsVisible = false;

                // With shifts off, the hidden combo still holds and selects EARLY so a shift value
                // is always available.
                var shifts = new ObservableCollection<Shift> ();
                shifts.Add (new Shift (Shift.Shifts.EARLY));
                cmbShift.DataSource = shifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                cmbShift.SelectedItem = shifts [0];
            }

            txtKmType.Text = "Fahrer Firmenfahrzeug";

            // Offers "ok" and "notok" with "ok" preselected.
            var results = new ObservableCollection<ReportPersonDetailResult> ();
            results.Add(new ReportPersonDetailResult("ok"));
            results.Add (new ReportPersonDetailResult ("notok"));
            cmbResult.DataSource = results;
            cmbResult.DisplayMemberPath = "ResultName";
            cmbResult.SelectedItem = results [0];
            // UpdateResult itself ends by calling OnResult, so OnResult runs once there and once
            // more on the next line.
            UpdateResult();
            OnResult(cmbResult, new EventArgs ());

            // Called last so that job selection starts with every other combo already filled.
            UpdateJob ();
        }

        /// <summary>
        /// Edits an existing record in place. Job, person group and part are locked so the record's
        /// assignment cannot change here.
        /// </summary>
        public PageDispoTimeEdit (DataManager data, ReportPersonDetail rp, PageModes pageMode, JobList jobList, bool isPresenceMode = false)
        {
            _rpd = rp;
            _data = data;
            _pageMode = pageMode;
            _jobList = jobList;
            _employeeFrom = _rpd.employee_begin_readable;
            _employeeTo = _rpd.employee_end_readable;
            _isPresenceMode = isPresenceMode;

            InitializeComponent ();

            cmbJob.IsEnabled = false;
            cmbPersonGroup.IsEnabled = false;
            cmbPart.IsEnabled = false;
            ButtonDate.Text = _data.SelectedDate.ToString ("ddd, dd. MMM yyyy");

            GridLayout.RowDefinitions [1].Height = 0;

            ButtonOK.BackgroundColor = _data.AccentColor;
            ButtonCancel.BackgroundColor = _data.AccentColor;

            sftStaff.IsVisible = false;
            // Staff can be changed only in INSERT mode.
            cmbStaff.IsEnabled = _pageMode == PageModes.INSERT;

            // on completing only
            if (_pageMode == PageModes.STOP || _pageMode == PageModes.STOP4START || _pageMode == PageModes.STOPALL) {
                _employeeTo = "Jetzt (hier berühren, um stattdessen auszuwählen)";
                _employeeToNotSet = true;
            }
            cmdTimeFrom.Text = "Von: " + _employeeFrom;
            cmdTimeTo.Text = "Bis: " + _employeeTo;
            txtLicensePlate.Text = _rpd.employee_way_licence_plate;
            txtDescription.Text = _rpd.description;
            // The format "#0.00" always gives two decimals, e.g. 3.5 becomes "3.50" with the
            // current culture's separator.
            txtValue.Text = _rpd.employee_value.ToString ("#0.00");
            txtProblems.Text = _rpd.problems;
            chkIsOutOfOrder.IsChecked = _rpd.is_outoforder;
            txtRecommendations.Text = _rpd.recommendations;
            txtIsOutOfOrderCause.Text = _rpd.is_outoforder_cause;

            // Maps the stored km code to its label; any other code leaves the text from XAML.
            switch (_rpd.employee_way_km) {
            case "kmc":
                txtKmType.Text = "Fahrer Firmenfahrzeug";
                break;
            case "kmp":
                txtKmType.Text = "Fahrer Privatfahrzeug";
                break;
            case "kma":
                txtKmType.Text = "Beifahrer";
                break;
            }

            // The stop modes lock person group, interval type and start time so that only the end
            // and result data can change. STOP4START and STOPALL still get the edit title.
            switch (pageMode) {
            case PageModes.START4STOP:
            case PageModes.START4STOPALL:
            case PageModes.STOP:
                sftPersonGroup.IsEnabled = false;
                sftIntervalType.IsEnabled = false;
                cmdTimeFrom.IsEnabled = false;
                SetTitle ("Laufende Zeiterfassung stoppen");
                ButtonOK.BackgroundColor = Color.FromHex ("#c77");
                ButtonOK.Text = "Stoppen";
                break;
            default:
                SetTitle ("Leistungsdaten bearbeiten");
                break;
            }

            // Unlike the new-record constructor, this check ignores presence mode.
            var useShifts = _data.ConfigData.GetValue ("cydara.dispotime.useshifts", "0") != "0";
            if (useShifts) {
                sftShift.IsVisible = true;
                cmbShift.IsVisible = true;

                var shifts = new ObservableCollection<Shift> ();
                shifts.Add (new Shift (Shift.Shifts.EARLY));
                shifts.Add (new Shift (Shift.Shifts.LATE));
                shifts.Add (new Shift (Shift.Shifts.NIGHT));
                cmbShift.DataSource = shifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                foreach (var shift in shifts)
                    if (shift.ShiftValue == _rpd.shift.ShiftValue)
                    {
                        cmbShift.SelectedItem = shift;
                        break;
                    }
            } else {
                sftShift.IsVisible = false;
                cmbShift.IsVisible = false;

                var shifts = new ObservableCollection<Shift> ();
                shifts.Add (new Shift (Shift.Shifts.EARLY));
                cmbShift.DataSource = shifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                cmbShift.SelectedItem = shifts [0];
            }
            // The shift is locked when editing, whatever the configuration.
            cmbShift.IsEnabled = false;

            var results = new ObservableCollection<ReportPersonDetailResult> ();
            results.Add (new ReportPersonDetailResult ("ok"));
            results.Add (new ReportPersonDetailResult ("notok"));
            cmbResult.DataSource = results;
            cmbResult.DisplayMemberPath = "ResultName";
            // A missing result is replaced before ResultKey is read. Any key other than "ok"
            // selects "notok".
            if (_rpd.result == null) {
                _rpd.result = new ReportPersonDetailResult ();
            }
            if (_rpd.result.ResultKey == "ok") {
                cmbResult.SelectedItem = results [0];
            } else {
                cmbResult.SelectedItem = results [1];
            }
            UpdateResult();
            OnResult(cmbResult, new EventArgs ());

            UpdateJob ();
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
        }

        /// <summary>
        /// Shows the work-result fields only outside START mode, for the "work_time" detail type
        /// and with "cydara.dispotime.allowworkresult" set to "1". The out-of-order cause also
        /// needs the checkbox checked. Example: "work_time", config "1", checkbox unchecked gives
        /// result, problems, recommendations and the checkbox, but no cause field.
        /// </summary>
        void UpdateResult() {
            var showResult = _pageMode != PageModes.START && _rpd.detailtype?.key == "work_time";
            sftResult.IsVisible = showResult && _data.ConfigData.GetValue ("cydara.dispotime.allowworkresult", "0") == "1";
            sftProblems.IsVisible = showResult && sftResult.IsVisible;
            sftRecommendations.IsVisible = showResult && sftResult.IsVisible;
            sftIsOutOfOrder.IsVisible = showResult && _data.ConfigData.GetValue ("cydara.dispotime.allowworkresult", "0") == "1";
            sftIsOutOfOrderCause.IsVisible = showResult && _data.ConfigData.GetValue ("cydara.dispotime.allowworkresult", "0") == "1" && chkIsOutOfOrder.IsChecked == true;

            // Each inner control mirrors its container's visibility.
            cmbResult.IsVisible = sftResult.IsVisible;
            txtProblems.IsVisible = sftProblems.IsVisible;
            txtRecommendations.IsVisible = sftRecommendations.IsVisible;
            chkIsOutOfOrder.IsVisible = sftIsOutOfOrder.IsVisible;
            txtIsOutOfOrderCause.IsVisible = sftIsOutOfOrderCause.IsVisible;
            OnResult(cmbResult, new EventArgs ());
        }

        /// <summary>
        /// Selects the job whose jobid matches _rpd.jobid, otherwise the first job. With an empty
        /// list nothing is selected and _rpd.jobid stays unchanged.
        /// </summary>
        void UpdateJob() {
            cmbJob.IsEditableMode = false;
            cmbJob.DisplayMemberPath = "jobnumberlocation";
            // The combo lists presence or work jobs, and the match below searches that same list.
            var jobs = _isPresenceMode ? _jobList.JobsPresence : _jobList.JobsWork;
            cmbJob.DataSource = jobs;
            var found = false;
            if (jobs.Count > 0) {
                foreach (var j in jobs)
                    if (j.jobid == _rpd.jobid)
                    {
                        cmbJob.SelectedItem = j;
                        found = true;
                        break;
                    }
                if (!found)
                    cmbJob.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Clears the job fields first, so a null selection leaves jobid 0 and an empty jobnumber
        /// in _rpd.
        /// </summary>
        async void OnJobSelected (object sender, EventArgs args) {
            var isOnlyScheduled = _data.ConfigData.GetValue ("cydara.dispotime.limittoschedule", "0") == "1";
            _rpd.jobid = 0;
            _rpd.jobnumber = "";
            _job = (Job)cmbJob.SelectedItem;

            if (_job != null) {
                _rpd.jobid = _job.jobid;
                _rpd.jobnumber = _job.jobnumber;
            }

            if (_job != null) {
                // Persons are offered only for a non-internal job, outside START mode, when the
                // job is a project-person job or "dispotime.treatallpersonsasprojectpersons" is
                // "1".
                if (_job.isinternal == 0 && (_job.is_projectperson || _data.ConfigData.GetValue ("dispotime.treatallpersonsasprojectpersons", "") == "1") && _pageMode != PageModes.START) {
                    _personGroupPersons = new List<PersonGroupPerson>();

                    // Deduplicates by id with a linear scan and keeps the first occurrence; a
                    // person with id 7 in two groups is added once.
                    foreach (var pg in _job.PersonGroupList) {
                        foreach(var pgp in pg.PersonGroupPersonList)
                        {
                            var found = false;
                            foreach(var pgp0 in _personGroupPersons)
                                if(pgp0.id == pgp.id) {
                                    found = true;
                                    break;
                                }

                            // With "cydara.dispotime.limittoschedule" set to "1", only persons
                            // scheduled on the job are offered.
                            if (!found && (pgp.scheduled == "1" || !isOnlyScheduled))
                            {
                                _personGroupPersons.Add(pgp);
                            }
                        }
                    }

                    if (_personGroupPersons.Count > 0) {
                        sftStaff.IsVisible = true;
                        cmbStaff.DataSource = _personGroupPersons;
                        cmbStaff.DisplayMemberPath = "name";
                        var found = false;
                        // Prefers the record's staff id and falls back to the current user.
                        var staffid = _rpd.staffid != 0 ? _rpd.staffid : (int)_data.GetAppProperty ("currentuserid");
                        foreach (var pgp in _personGroupPersons)
                            if (pgp.id == staffid)
                            {
                                cmbStaff.SelectedItem = pgp;
                                found = true;
                                break;
                            }
                        if (!found)
                        {
                            // Resetting to -1 first makes setting 0 a real change even when index
                            // 0 was already selected.
                            cmbStaff.SelectedIndex = -1;
                            cmbStaff.SelectedIndex = 0;
                        }
                        sftStaff.IsVisible = true;
                        cmbStaff.IsVisible = true;
                    } else {
                        sftStaff.IsVisible = false;
                        cmbStaff.IsVisible = false;
                        // With no eligible persons, the record loses its staff assignment.
                        _rpd.staffid = 0;
                    }

                    UpdatePersonGroups ();
                } else {
                    // Jobs without person selection clear the staff combo, the record's staff id
                    // and the selected person before the person groups are rebuilt.
                    cmbStaff.Clear();
                    sftStaff.IsVisible = false;
                    cmbStaff.DataSource = null;
                    _rpd.staffid = 0;
                    _personGroupPerson = null;
                    UpdatePersonGroups ();
                }
            }

            // If HandleError returns false, the interval types and parts are left as they were. If
            // it returns true, the code goes on with whatever _dispoTimeDetailTypes holds.
            try {
                _dispoTimeDetailTypes = await GetDispoTimeDetailTypes (); }
            catch (Exception ex) {
                if (!await HandleError (ex))
                    return;
            }

            var detailtypes =_dispoTimeDetailTypes.DetailTypes;
            cmbIntervalType.IsEditableMode = false;
            cmbIntervalType.DisplayMemberPath = "name";
            cmbIntervalType.DataSource = detailtypes;
            // Keeps the record's detail type when its key is in the list, otherwise selects the
            // first type.
            if (detailtypes.Count > 0) {
                var found = false;
                foreach (var rpdt in detailtypes)
                    if (rpdt.key == _rpd.detailtype?.key)
                    {
                        cmbIntervalType.SelectedItem = rpdt;
                        found = true;
                        break;
                    }
                if (!found)
                    cmbIntervalType.SelectedIndex = 0;
            }

            UpdatePart ();
        }

        /// <summary>
        /// Does nothing without a selected job. Part visibility needs parts on the job and
        /// "cydara.dispotime.allowpartassignment" set to "1".
        /// </summary>
        void UpdatePart() {
            if (_job == null)
                return;

            cmbPart.DataSource = _job.Parts;
            cmbPart.DisplayMemberPath = "displayname";
            var key = "";
            if (_rpd.detailtype != null) key = _rpd.detailtype.key;

            sftPart.IsVisible = _job.Parts.Count > 0 && _data.ConfigData.GetValue("cydara.dispotime.allowpartassignment", "0") == "1";
            cmbPart.IsVisible = _job.Parts.Count > 0 && _data.ConfigData.GetValue("cydara.dispotime.allowpartassignment", "0") == "1";
            // The prefix test reads the record's detail type, not the combo selection, so a key
            // such as "work_time" selects the part whose guid matches _rpd.partguid.
            if (_job.Parts.Count > 0 && key.StartsWith ("work_time")) {
                var found = false;
                foreach (var p in _job.Parts)
                    if (p.guid == _rpd.partguid)
                    {
                        cmbPart.SelectedItem = p;
                        found = true;
                        break;
                    }
                if (!found) {
                    cmbPart.SelectedItem = null;
                    // The hint shows only when the part combo is disabled, as the edit constructor
                    // sets it.
                    if (!cmbPart.IsEnabled)
                        sftPart.Hint = "Kein bearbeitetes Werkteil ausgewählt";
                }
            } else {
                cmbPart.SelectedItem = null;

                if (!cmbPart.IsEnabled)
                    sftPart.Hint = "Kein bearbeitetes Werkteil ausgewählt";
            }
        }

        /// <summary>
        /// Values that are not a PersonGroupPerson, such as a cleared selection, leave the record
        /// unchanged. Otherwise the person's id becomes staffid and the person groups are rebuilt.
        /// </summary>
        void OnStaffSelected (object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if (e.Value is PersonGroupPerson) {
                _personGroupPerson = (PersonGroupPerson)e.Value;
                _rpd.staffid = _personGroupPerson.id;
                UpdatePersonGroups ();
            }
        }
    }
}
