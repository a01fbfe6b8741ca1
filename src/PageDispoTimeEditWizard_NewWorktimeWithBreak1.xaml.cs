/*
 * Builds a quick-entry form for a work-time record with a break (two from/to intervals),
 * collecting the choices into one ReportPersonDetail (_rpd) that starts from the DataManager's
 * current dispo-time job, staff, person group and shift. The constructor fills _rpd, sets up the
 * controls from configuration flags and ends by calling UpdateJob. UpdateJob sets the job combo's
 * selection, which OnJobSelected reads into _job before rebuilding the staff, person-group,
 * interval-type and part choices. UpdatePart and UpdatePersonGroups read _job and _rpd, so
 * OnJobSelected must have stored a job before they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using

System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.ComboBox;
using Plugin.DeviceInfo;

using CYDARA;
using CYDARA.Storage; 
using CYDARA.Models;

namespace CYDARA
{
    /// <summary>
    /// Seite zur Schnellerfassung einer Arbeitszeit mit Pause
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDispoTimeEditWizard_NewWorktimeWithBreak1 : PageBase
    {
        /// <summary>
        /// The four time strings and their flags form two from/to pairs; UpdateWorktimeDisplay
        /// shows a string only while its flag is true.
        /// </summary>
        string _employeeFrom = "";
        bool   _hasEmployeeFrom = false;
        string _employeeTo = "";
        bool   _hasEmployeeTo = false;
        string _employeeFrom2 = "";
        bool   _hasEmployeeFrom2 = false;
        string _employeeTo2 = "";
        bool   _hasEmployeeTo2 = false;
        PickerModes _pickerMode;
        /// <summary>
        /// Loaded anew by OnJobSelected each time a job is chosen; its DetailTypes list feeds
        /// cmbIntervalType.
        /// </summary>
        ReportPersonDetailTypeList _dispoTimeDetailTypes = null;

        Job _job;
        JobList _jobList;
        PersonGroup _personGroup;
        PageModes _pageMode;
        /// <summary>
        /// Collects jobid, jobnumber, staffid, detailtype, persongroupguid and shift; the selection
        /// handlers both read it for preselection and overwrite it.
        /// </summary>
        ReportPersonDetail _rpd; // the report

        /// <summary>
        /// Rebuilt on each job selection and holds every person of the job's groups once, by id.
        /// </summary>
        List<PersonGroupPerson> _personGroupPersons; // pesons for selection by of a project person
        /// <summary>
        /// Set by OnStaffSelected and cleared for jobs without a staff picker; UpdatePersonGroups
        /// falls back to the current user while it is null.
        /// </summary>
        PersonGroupPerson _personGroupPerson;

        /// <summary>
        /// _rpd is prefilled before InitializeComponent, so later combo setup can preselect from
        /// it. A zero id or empty guid counts as "nothing stored", and the field keeps its
        /// ReportPersonDetail default.
        /// </summary>
        public PageDispoTimeEditWizard_NewWorktimeWithBreak1(DataManager data, PageModes pageMode, JobList jobList)
		{
            _data = data;
            _pageMode = pageMode;
            _jobList = jobList;

            _rpd = new ReportPersonDetail();
            if (_data.DispoTimeCurrentJobId != 0) _rpd.jobid = _data.DispoTimeCurrentJobId;
            if (_data.DispoTimeCurrentStaffId != 0) _rpd.staffid = _data.DispoTimeCurrentStaffId;
            if (_data.DispoTimeCurrentPersongroupGuid != "") _rpd.persongroupguid = _data.DispoTimeCurrentPersongroupGuid;
            // Staff falls back to the app property "currentuserid" when neither the stored
            // dispo-time staff nor the default supplied one.
            if (_rpd.staffid == 0) _rpd.staffid = (int)_data.GetAppProperty("currentuserid", useGlobal: false, defaultValue: null);
            if (_data.DispoTimeCurrentShift != null) _rpd.shift = _data.DispoTimeCurrentShift;

			// Named controls exist only after this call, so every control access stays below it.
			InitializeComponent();

            ButtonDate.Text = _data.SelectedDate.ToString("ddd, dd. MMM yyyy");
            
            ButtonOK.BackgroundColor = _data.AccentColor;
            ButtonCancel.BackgroundColor = _data.AccentColor;                 

            // Hide Staff
            GridLayout.RowDefinitions[1].Height = 0;
            sftStaff.IsVisible = false;

            sftResult.IsVisible = true;
            sftProblems.IsVisible = true;
            chkIsOutOfOrder.IsVisible = true;
            sftIsOutOfOrderBox.IsVisible = true;
            sftIsOutOfOrderCause.IsVisible = true;
            sftRecommendations.IsVisible = true;

            // With all four flags false, UpdateWorktimeDisplay labels every time button "Nicht
            // angegeben".
            _employeeFrom = "";
            _employeeTo = "";
            _employeeFrom2 = "";
            _employeeTo2 = "";
            _hasEmployeeFrom = false;
            _hasEmployeeTo = false;
            _hasEmployeeFrom2 = false;
            _hasEmployeeTo2 = false;

            UpdateWorktimeDisplay();

            SetTitle("Leistungsdaten-Schnellerfassung", "");

            sftIntervalType.IsVisible = false;

            // Shift

            if (_data.ConfigData.GetValue("cydara.dispotime.useshifts", "0") != "0")
            {                
                // Any value other than "0" enables shifts, and a missing key reads as "0". The
                // entry whose ShiftValue equals _rpd.shift is preselected; if none matches, no
                // selection is set.
                sftShift.IsVisible = true;
                cmbShift.IsVisible = true;

                ObservableCollection<Shift> feedShifts = new ObservableCollection<Shift>();
                feedShifts.Add(new Shift(Shift.Shifts.EARLY));
                feedShifts.Add(new Shift(Shift.Shifts.LATE));
                feedShifts.Add(new Shift(Shift.Shifts.NIGHT));
                cmbShift.DataSource = feedShifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                
                foreach(Shift shift in feedShifts)
                {
                    if (shift.ShiftValue == _rpd.shift.ShiftValue)
                    {
                        cmbShift.SelectedItem = shift;
                        break;
                    }
                }
            }
            else
            {
                sftShift.IsVisible = false;
                cmbShift.IsVisible = false;

                // With shifts off, the combo stays hidden but is still bound to a single early
                // shift and has it selected, so a shift is always selected in it.
                ObservableCollection<Shift> feedShifts = new ObservableCollection<Shift>();
                feedShifts.Add(new Shift(Shift.Shifts.EARLY));
                cmbShift.DataSource = feedShifts;
                cmbShift.DisplayMemberPath = "DisplayName";
                cmbShift.SelectedItem = feedShifts[0];
            }

            // KM Type

            txtKmType.Text = "Fahrer Firmenfahrzeug";
 
            // Result

            ObservableCollection<ReportPersonDetailResult> feedResult = new ObservableCollection<ReportPersonDetailResult>();

            // "ok" is preselected; OnResult shows the problems field only for a result key other
            // than "ok".
            feedResult.Add(new ReportPersonDetailResult("ok"));
            feedResult.Add(new ReportPersonDetailResult("notok"));

            cmbResult.DataSource = feedResult;
            cmbResult.DisplayMemberPath = "ResultName";
            cmbResult.SelectedItem = feedResult[0];

            // These need exactly "1", not just non-"0" as for shifts, and they override the true
            // values set above. The out-of-order cause also needs the checkbox checked.
            sftResult.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            sftProblems.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            chkIsOutOfOrder.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            sftIsOutOfOrderBox.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            sftIsOutOfOrderCause.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1" && chkIsOutOfOrder.IsChecked == true;
            sftLicensePlate.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";
            sftRecommendations.IsVisible = _data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1";


            // Called last because the job selection drives the staff, group, type and part
            // controls, which must already be set up.
            UpdateJob();
        }


        /// <summary>
        /// Rewrites all four time button captions from the fields, for example "Von:  " +
        /// _employeeFrom when _hasEmployeeFrom is true.
        /// </summary>
        private void UpdateWorktimeDisplay()
        {
            cmdTimeFrom.Text = "Von:  " + (_hasEmployeeFrom ? _employeeFrom : "Nicht angegeben");
            cmdTimeTo.Text = "Bis:  " + (_hasEmployeeTo ? _employeeTo : "Nicht angegeben");
            cmdTimeFrom2.Text = "Von:  " + (_hasEmployeeFrom2 ? _employeeFrom2 : "Nicht angegeben");
            cmdTimeTo2.Text = "Bis:  " + (_hasEmployeeTo2 ? _employeeTo2 : "Nicht angegeben");
        }

        //-----------------------
        // REPORT
        //-----------------------

        private void UpdateJob()
        {
            // Preselects the job whose jobid equals _rpd.jobid; if none matches, the first job is
            // taken, and an empty list leaves no selection. With no stored job (jobid 0) the first
            // job is chosen unless some job has id 0.
            cmbJob.IsEditableMode = false;
            cmbJob.DisplayMemberPath = "jobnumberlocation";
            cmbJob.DataSource = _jobList.Jobs;

            bool jobFound = false;
            if (_jobList.Jobs.Count > 0)
            {
                foreach (Job j in _jobList.Jobs)
                {
                    if (j.jobid == _rpd.jobid)
                    {
                        cmbJob.SelectedItem = j;
                        jobFound = true;
                        break;
                    }
                }
                if (!jobFound) cmbJob.SelectedIndex = 0;
            }
        }

        private async void OnJobSelected(object sender, EventArgs args)
        {
            // Cleared first, so a null selection leaves jobid 0 and an empty jobnumber instead of
            // the previous job's values.
            _rpd.jobid = 0;
            _rpd.jobnumber = "";
            _job = (Job)cmbJob.SelectedItem;

            if (_job != null)
            {
                _rpd.jobid = _job.jobid;
                _rpd.jobnumber = _job.jobnumber;

                // The staff picker is offered only for non-internal jobs (isinternal 0) that
                // either mark project persons or when the config key
                // "dispotime.treatallpersonsasprojectpersons" is "1".
                if (_job.isinternal == 0 && (_job.is_projectperson || _data.ConfigData.GetValue("dispotime.treatallpersonsasprojectpersons", "") == "1"))
                {
                    // Duplicates are removed by a linear scan on id, keeping the first occurrence:
                    // groups A{1,2} and B{2,3} give persons 1, 2, 3.
                    _personGroupPersons = new List<PersonGroupPerson>();
                    foreach (var pg in _job.PersonGroupList)
                    {
                        foreach (var pgp in pg.PersonGroupPersonList)
                        {
                            bool found = false;

                            foreach (var pgp0 in _personGroupPersons)
                            {
                                if (pgp0.id == pgp.id)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                _personGroupPersons.Add(pgp);
                            }
                        }
                    }

                    // With no persons found, the staff picker keeps its previous state and the
                    // person groups are not rebuilt here.
                    if (_personGroupPersons.Count > 0)
                    {
                        sftStaff.IsVisible = true;

                        cmbStaff.DataSource = _personGroupPersons;
                        cmbStaff.DisplayMemberPath = "name";

                        bool found = false;
                        // Preselection tries the stored staff, then the current user, then the
                        // first person in the list.
                        int staffid = _rpd.staffid;
                        if (staffid == 0) staffid = (int)_data.GetAppProperty("currentuserid", useGlobal: false, defaultValue: null);

                        foreach (var pgp in _personGroupPersons)
                        {
                            if (pgp.id == staffid)
                            {
                                cmbStaff.SelectedItem = pgp;
                                found = true;
                                break;
                            }
                        }

                        if (!found) cmbStaff.SelectedIndex = 0;
                    }
                }
                else
                {
                    // Clearing staffid and the person makes UpdatePersonGroups filter by the
                    // current user, or list every group for an internal job.
                    sftStaff.IsVisible = false;
                    cmbStaff.DataSource = null;
                    _rpd.staffid = 0;
                    _personGroupPerson = null;
                    UpdatePersonGroups();
                }
            }

            // When HandleError returns false the method stops here, leaving interval types and
            // parts as they were.
            try
            {
                _dispoTimeDetailTypes = await GetDispoTimeDetailTypes();
            }
            catch (Exception e)
            {
                if (!await HandleError(e)) return;
            }
            


            List<ReportPersonDetailType> detailtypes = _dispoTimeDetailTypes.DetailTypes;

            cmbIntervalType.IsEditableMode = false;
            cmbIntervalType.DisplayMemberPath = "name";
            cmbIntervalType.DataSource = detailtypes;


            // Preselects the type whose key equals the stored detail type's key; the ?. covers a
            // record with no type yet, and otherwise the first type is taken.
            if (detailtypes.Count > 0)
            {
                bool found = false;

                foreach (ReportPersonDetailType rpdt in detailtypes)
                {
                    if (rpdt.key == _rpd.detailtype?.key)
                    {
                        cmbIntervalType.SelectedItem = rpdt;
                        found = true;
                        break;
                    }
                }

                if (!found) cmbIntervalType.SelectedIndex = 0;
            }
                
            // Parts depend on the job and on the detail type, so they are refreshed after both.
            UpdatePart();
        }

        /// <summary>
        /// Parts are shown only when the job has parts and "cydara.dispotime.allowpartassignment"
        /// is "1". A part is preselected only for a detail type key starting with "work_time" and a
        /// guid equal to _rpd.partguid; otherwise the selection is cleared.
        /// </summary>
        private void UpdatePart()
        {
            if (_job == null) return;

            cmbPart.DataSource = _job.Parts;
            cmbPart.DisplayMemberPath = "displayname";

            // With no detail type stored, the key stays empty, fails the "work_time" test and the
            // part selection is cleared.
            string key = "";
            if (_rpd.detailtype != null) key = _rpd.detailtype.key;

            sftPart.IsVisible = _job.Parts.Count > 0 && _data.ConfigData.GetValue("cydara.dispotime.allowpartassignment", "0") == "1";
            cmbPart.IsVisible = _job.Parts.Count > 0 && _data.ConfigData.GetValue("cydara.dispotime.allowpartassignment", "0") == "1";

            if (_job.Parts.Count > 0 && key.StartsWith("work_time"))
            {
                bool found = false;
                foreach(JobPositionPart jpp in _job.Parts)
                {
                    if (jpp.guid == _rpd.partguid)
                    {
                        cmbPart.SelectedItem = jpp;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    cmbPart.SelectedItem = null;
                    // The hint is only set while the combo is disabled, where it explains the
                    // empty value.
                    if (!cmbPart.IsEnabled) sftPart.Hint = "Kein bearbeitetes Werkteil ausgewählt";
                }
            }
            else
            {
                cmbPart.SelectedItem = null;
                if (!cmbPart.IsEnabled) sftPart.Hint = "Kein bearbeitetes Werkteil ausgewählt";
            }
            
        }

        private void OnStaffSelected(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // A cleared selection (the list rebound or emptied) carries no person and is ignored,
            // so staffid is kept.
            if (e.Value == null) return;
            // The person's id becomes the record's staffid, and the groups are narrowed to that
            // person.
            _personGroupPerson = (PersonGroupPerson)e.Value;
            _rpd.staffid = _personGroupPerson.id;
            UpdatePersonGroups();
        }

        /// <summary>
        /// Lists the job's person groups for the chosen staff: an internal job (isinternal 1) lists
        /// all groups, any other job only groups whose members include that person's id. Needs _job
        /// set, as it is read without a null check.
        /// </summary>
        private void UpdatePersonGroups()
        {
            List<PersonGroup> personGroups = new List<PersonGroup>();
            int staffid = (int)_data.GetAppProperty("currentuserid", useGlobal: false, defaultValue: null);
            if (_personGroupPerson != null) staffid = _personGroupPerson.id;

            foreach (var pg in _job.PersonGroupList)
            {
                if (_job.isinternal == 1)
                {
                    personGroups.Add(pg);
                }
                else
                {
                    foreach (var pgp in pg.PersonGroupPersonList)
                    {
                        if (pgp.id == staffid)
                        {
                            personGroups.Add(pg);
                        }
                    }
                }
            }

            cmbPersonGroup.DisplayMemberPath = "NameAndCcmName";
            cmbPersonGroup.DataSource = personGroups;

            // With no group the controls are hidden and the value cleared; otherwise the group
            // whose Guid equals _rpd.persongroupguid is selected, or the first group.
            if (personGroups.Count == 0)
            {
                cmbPersonGroup.SelectedValue = null;
                sftPersonGroup.IsVisible = false;
                cmbPersonGroup.IsVisible = false;
            }
            else
            {
                sftPersonGroup.IsVisible = true;

                bool found = false;
                foreach (PersonGroup pg in personGroups)
                {
                    if (pg.Guid == _rpd.persongroupguid)
                    {
                        cmbPersonGroup.SelectedItem = pg;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    cmbPersonGroup.SelectedItem = personGroups[0];
                }

                sftPersonGroup.IsVisible = true;
                cmbPersonGroup.IsVisible = true;
            }
        }

        /// <summary>
        /// For each job group whose Guid equals _rpd.persongroupguid, the combo is first set to
        /// index 0 and then to that group, so with several matches the last one stays selected.
        /// </summary>
        private void SetPersonGroupPerson()
        {
            foreach (var pg in _job.PersonGroupList)
            {
                if (pg.Guid == _rpd.persongroupguid)
                {
                    cmbPersonGroup.SelectedIndex = 0;
                    cmbPersonGroup.SelectedItem = pg;
                }
            }
        }

        private void OnTypeSelected(object sender, EventArgs args)
        {
            // editortype is a semicolon-delimited token list checked with both delimiters, so
            // ";editdatetime;editvalue;" shows the time buttons and the value field but hides the
            // km fields.
            ReportPersonDetailType rpdt = (ReportPersonDetailType)cmbIntervalType.SelectedItem;
            _rpd.detailtype = rpdt;

            if (rpdt == null || rpdt.editortype.Contains(";editnone;"))
            {
                // hide all
                GridLayout.RowDefinitions[1].Height = 0;
                GridLayoutData.IsVisible = false;
            }
            else
            {
                GridLayoutData.IsVisible = true;

                // Row 1, zeroed in the constructor, ends at Auto height and sizes to its content.
                GridLayout.RowDefinitions[1].Height = 0;
                GridLayout.RowDefinitions[1].Height = Xamarin.Forms.GridLength.Auto;

                cmdTimeFrom.IsVisible = rpdt.editortype.Contains(";editdatetime;");
                cmdTimeTo.IsVisible = rpdt.editortype.Contains(";editdatetime;");
                LineTimeFrom.IsVisible = rpdt.editortype.Contains(";editdatetime;");
                LineTimeTo.IsVisible = rpdt.editortype.Contains(";editdatetime;");

                sftValue.IsVisible = rpdt.editortype.Contains(";editvalue;");

                sftKmType.IsVisible = rpdt.editortype.Contains(";editkmselector;");
                sftLicensePlate.IsVisible = rpdt.editortype.Contains(";editkmselector;");

                // The value field's hint is the type's own label, editvaluelabel.
                sftValue.Hint = rpdt.editvaluelabel;
            }
        }

        /// <summary>
        /// With "cydara.dispotime.allowworkresult" not "1", the problem and out-of-order fields are
        /// hidden whatever the result. Otherwise only the problems field follows the result:
        /// "notok" shows it, "ok" or no selection hides it.
        /// </summary>
        private void OnResult(object sender, EventArgs args)
        {
            if (_data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") != "1")
            {
                sftProblems.IsVisible = false;
                chkIsOutOfOrder.IsVisible = false;
                sftIsOutOfOrderBox.IsVisible = false;

                sftIsOutOfOrderCause.IsVisible = false;
                return;
            }

            ReportPersonDetailResult rpdr = (ReportPersonDetailResult)cmbResult.SelectedItem;

            if (rpdr == null)
            {
                sftProblems.IsVisible = false;
            }
            else
            {
                sftProblems.IsVisible = rpdr.ResultKey != "ok";
            }
        }

        private void OnPersonGroupSelected(object sender, EventArgs args)
        {
            // Holds the selected group or null when the selection is cleared; nothing else here is
            // updated from it.
            _personGroup = (PersonGroup)cmbPersonGroup.SelectedItem;
        }
    }
}
