using CYDARA.Anwendungs_Infrastruktur;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Syncfusion.XForms.TextInputLayout;
using System.Linq;
using Xamarin.Forms.PancakeView;
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;

namespace CYDARA
{
    /// <summary>
    /// Page to edit a DispoTimeEntry
    /// </summary>
    public partial class PageDispoTimeEdit : PageBase
    {   

        
        /// <summary>
        /// Update the combo box selection of the person groups to make use of the edited entrie's PersonGroup as default selection
        /// </summary>
        private void UpdatePersonGroups ()
        {

            // When limittoschedule is "1", a group is offered only if the person is marked
            // scheduled in it; otherwise membership alone is enough.
            bool isOnlyScheduled = _data.ConfigData.GetValue("cydara.dispotime.limittoschedule", "0") == "1";

            List<PersonGroup> personGroups = new List<PersonGroup>();


            // The cast assumes the app property "currentuserid" holds a boxed int; a selected
            // group person overrides it.
            int id = (int)_data.GetAppProperty("currentuserid", false, null);
            if (_personGroupPerson!=null)
                id = _personGroupPerson.id;
            
            foreach (PersonGroup p in _job.PersonGroupList)
            {

                // Internal jobs and groups with ShowAlways "1" are offered without checking
                // membership.
                if (_job.isinternal == 1 || p.ShowAlways == "1")
                {
                    personGroups.Add(p);
                    continue;
                }
                
                
                
                // No break after a match, so a group that lists the same person id more than once
                // is added that many times.
                foreach (PersonGroupPerson pp in (p.PersonGroupPersonList))
                {
                    if ((pp.id == id)&&(pp.scheduled=="1" || !isOnlyScheduled))
                    {               
                        personGroups.Add(p);
                    }
                }


            }


            cmbPersonGroup.Clear();

            cmbPersonGroup.DisplayMemberPath = "NameAndCcmName";
            cmbPersonGroup.DataSource = personGroups;

            // in the case no entries are assigned allso remove them from the list without a list we can not select a entry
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
                        this.cmbPersonGroup.SelectedItem = pg;
                        found = true;
                        break;
                    }
                }
                // Falls back to the first group when the entry's group is not offered, so a group
                // is always selected while the list is not empty.
                if (!found)
                {
                    this.cmbPersonGroup.SelectedItem = personGroups[0];
                }
                sftPersonGroup.IsVisible = true;
                cmbPersonGroup.IsVisible = true;
            }

        }


        /// <summary>
        /// Selects the entry's group from all of the job's groups, not only those offered by
        /// UpdatePersonGroups. Setting index 0 first makes SelectedItem change even when it is
        /// already the same item.
        /// </summary>
        private void SetPersonGroupPerson()
        {
            foreach (PersonGroup p in _job.PersonGroupList)
            {
                if (p.Guid == _rpd.persongroupguid)
                {
                    cmbPersonGroup.SelectedIndex = 0;
                    cmbPersonGroup.SelectedItem = p;
                }
            }
        }



        /// <summary>
        /// Update the visibility of the interfaces parts relevant to the type selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnTypeSelected(object sender, EventArgs args)
        {
            ReportPersonDetailType sel = this.cmbIntervalType.SelectedItem as ReportPersonDetailType;

            _rpd.detailtype = sel;

            // Editors stay hidden when no type is selected, when the type's editortype contains
            // ";editnone;", or in START mode; otherwise each editor is shown only if its
            // semicolon-wrapped key is in editortype.
            if (!((sel != null) && (!(sel.editortype.Contains(";editnone;")))) || (_pageMode == PageModes.START))
            {
                // Adapt the visibility of the editors according the selected type and mode.
                GridLayout.RowDefinitions[1].Height = 0;
                GridLayoutData.IsVisible = false;
            }
            else {
                GridLayoutData.IsVisible = true;
                // Height is set to 0 before Auto so the row is measured again even when it was
                // already Auto.
                GridLayout.RowDefinitions[1].Height = 0;
                GridLayout.RowDefinitions[1].Height = GridLength.Auto;

                cmdTimeFrom.IsVisible = (sel.editortype.Contains(";editdatetime;"));
                cmdTimeTo.IsVisible = (sel.editortype.Contains(";editdatetime;"));
                LineTimeFrom.IsVisible = (sel.editortype.Contains(";editdatetime;"));
                LineTimeTo.IsVisible = (sel.editortype.Contains(";editdatetime;"));
                sftValue.IsVisible = (sel.editortype.Contains(";editvalue;"));
                sftKmType.IsVisible = (sel.editortype.Contains(";editkmselector;"));
                sftLicensePlate.IsVisible = (sel.editortype.Contains(";editkmselector;"));

                sftValue.Hint = sel.editvaluelabel;


            }

            UpdateResult();

        }

        /// <summary>
        /// Event handler which updates the visibility of the OK/NOK descirtion based on a changed result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnResult(object sender, EventArgs args)
        {
            // The result editors are shown only when the config allows work results; otherwise all
            // defect and out-of-order fields stay hidden.
            if (_data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") != "1")
            {
                
                // hide the separated description editor
                sftProblems.IsVisible = false;
                chkIsOutOfOrder.IsVisible = false;
                sftIsOutOfOrder.IsVisible = false;
                sftIsOutOfOrderCause.IsVisible = false;


            }
            else
            {
                ReportPersonDetailResult sel = cmbResult.SelectedItem as ReportPersonDetailResult;

                if (sel == null)
                {
                    // hide the description editor
                    sftProblems.IsVisible = false;
                }
                else
                {
                    // The defect description is asked for only when the result is not "ok".
                    sftProblems.IsVisible = (sel.ResultKey != "ok");
                }

                txtProblems.IsVisible = sftProblems.IsVisible;
            }
        }

        async void OnPersonGroupSelected(object sender, EventArgs args)
        {
            _personGroup = this.cmbPersonGroup.SelectedItem as PersonGroup;
            if (_personGroup != null)
            {
                if ((_data.ConfigData.GetValue("cydara.dispotime.checkexistingdetails4jobandpersongroup", "0") == "1"))
                {
                    // The check runs only online, in EDIT and START modes; it shows the hint when the
                    // server reports details already present for this job, group and date.
                    if ((_pageMode == PageModes.EDIT || _pageMode == PageModes.START) && !_data.IsOffline)
                    {
                        RequestGetDispotimeReportPersonDetailsCheck request = new RequestGetDispotimeReportPersonDetailsCheck();
                        request.date = _data.SelectedDate.ToString("yyyy-MM-dd");
                        request.jobid = _job.jobid;
                        request.persongroupguid = _personGroup.Guid;

                        Response resp = await request.SendRequest();


                        ReportPersonsDetailsCheckResultList checkResults;

                        if (resp.response_code == "200")
                        {
                            checkResults = (ReportPersonsDetailsCheckResultList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonsDetailsCheckResultList));
                        }
                        else
                        {
                            // A non-200 reply is shown through HandleError and the hint stays as it is.
                            await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                            return;
                        }

                        // Only the first check result is read; an empty list throws.
                        frmHint.IsVisible = checkResults.CheckResult[0].result == "1";
                    }
                }
            }
        }



        /// <summary>
        /// Event handler which is attached to the OK button and is called in case the OK button is pressed. This routine checks the data of the page and 
        /// returns to the previous page in case OK is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnOKPressed(object sender, EventArgs args)
        {
            if (_job == null)
            {
                await DisplayAlert("Auftrag nicht angegeben", "Bitte geben Sie den Auftrag an, für den Sie Leistung erfassen möchten.", "OK");
                return;
            }
            else
            {
                // Prüfen, ob Mängelbeschreibung eingegeben wurde, falls erforderlich
                if (((ReportPersonDetailResult)cmbResult.SelectedItem).ResultKey != "ok")
                {
                    // Falls keine Beschreibung angegeben wurde
                    if (string.IsNullOrEmpty(txtProblems.Text)
                        || txtProblems.Text.Trim() == "")
                    {
                        await DisplayAlert("Mängelbeschreibung nicht angegeben", "Bitte geben Sie eine Beschreibung der Mängel ein, bevor Sie die Leistungserfassung abschließen.", "OK");
                        return;
                    }
                }
            }
            // --- BLOCK - Daten validieren ---

            //Daten aus GUI prüfen
            _rpd.jobid = _job.jobid;
            _rpd.jobnumber = _job.jobnumber;
            _rpd.reportdate = this._data.SelectedDate;
            _rpd.shift = (Shift)this.cmbShift.SelectedItem;
            // In presence mode the current job, shift and group remembered in _data stay
            // unchanged.
            if (_isPresenceMode == false) this._data.DispoTimeCurrentJobId = _job.jobid;
            if (_isPresenceMode == false) this._data.DispoTimeCurrentShift = _rpd.shift;
            if (this.cmbPart.SelectedItem != null)
            {
                _rpd.partguid = ((JobPositionPart)this.cmbPart.SelectedItem).guid;
            }
            else
            {
                _rpd.partguid = "";
            }
            _rpd.detailtype = (ReportPersonDetailType)cmbIntervalType.SelectedItem;
            _rpd.description = txtDescription.Text;
            _rpd.recommendations = txtRecommendations.Text;
            _rpd.is_outoforder_cause = txtIsOutOfOrderCause.Text;
            _rpd.problems = txtProblems.Text;

            decimal value;
            value = 0;

            // Text that does not parse, or is empty, is sent as 0; TryParse uses the current
            // culture, so the decimal separator follows the device settings.
            decimal.TryParse(txtValue.Text, out value); 

            _rpd.employee_value = value;
            _rpd.employee_way_licence_plate = txtLicensePlate.Text;

            // The mileage kind is matched on the exact shown text of the selector; any other text,
            // including an empty one, sends an empty kind.
            switch (txtKmType.Text)
            {
                case "Fahrer Firmenfahrzeug":_rpd.employee_way_km = "kmc";break;
                case "Fahrer Privatfahrzeug":_rpd.employee_way_km = "kmp";break;
                case "Beifahrer":_rpd.employee_way_km = "kma";break;
                default: _rpd.employee_way_km = "";break;
            }

            // START takes the current time as begin and leaves end empty so the entry stays open.
            // STOP, STOPALL and STOP4START use the current time as end only while no end was
            // picked; INSERT and EDIT send the picked times as they are.
            switch (_pageMode)
            {
                case PageModes.INSERT:
                    _rpd.employee_begin = _employeeFrom;
                    _rpd.employee_end = _employeeTo;
                    break;
                case PageModes.START:
                    _rpd.employee_begin = DateTime.Now.ToString("HH:mm:ss");
                    _rpd.employee_end = "";
                    break;
                case PageModes.EDIT:
                    _rpd.employee_begin = _employeeFrom;
                    _rpd.employee_end = _employeeTo;
                    break;
                case PageModes.STOP:
                    _rpd.employee_begin = _employeeFrom;
                    _rpd.employee_end = _employeeToNotSet ? DateTime.Now.ToString("HH:mm:ss"):_employeeTo;
                    break;
                case PageModes.STOPALL:
                    _rpd.employee_begin = _employeeFrom;
                    _rpd.employee_end = _employeeToNotSet ? DateTime.Now.ToString("HH:mm:ss"):_employeeTo;
                    break;
                case PageModes.STOP4START:
                    _rpd.employee_begin = _employeeFrom;
                    _rpd.employee_end = _employeeToNotSet ? DateTime.Now.ToString("HH:mm:ss"):_employeeTo;
                    break;

            }

            // With no group selected, the group fields already on the entry are sent unchanged.
            if (_personGroup != null)
            {
                _rpd.persongroupguid = _personGroup.Guid;
                _rpd.persongroupname = _personGroup.Name;
                if (_isPresenceMode == false) this._data.DispoTimeCurrentPersongroupGuid = _personGroup.Guid;
            }

            // A missing result object is created so ResultKey can be set below.
            if (_rpd.result == null)
            {
                _rpd.result = new ReportPersonDetailResult();
            }

            // The result is "ok" only when the first item of the result list is selected; every
            // other item, including a different item that has ResultKey "ok", is sent as "notok".
            if (cmbResult.SelectedItem == ((ObservableCollection<ReportPersonDetailResult>)cmbResult.DataSource)[0])
            {
                _rpd.result.ResultKey = "ok";
            }
            else
            {
                _rpd.result.ResultKey = "notok";
            }

            _rpd.staffid = 0;
            _rpd.is_outoforder = chkIsOutOfOrder.IsChecked.Value;


            // A staff id is sent only for project persons, or when the config treats all persons
            // as project persons, and never in START mode; otherwise staffid stays 0.
            if (_personGroupPerson != null)
                if (((_job.is_projectperson)||(_data.ConfigData.GetValue("dispotime.treatallpersonsasprojectpersons", "")== "1")) && (_pageMode != PageModes.START))
                    _rpd.staffid = _personGroupPerson.id;// else add no staff allocation!


            TransferReportPersonDetails trp = new TransferReportPersonDetails(_rpd);
            RequestSetDispotimeReportPersonDetails req = new RequestSetDispotimeReportPersonDetails(trp);

            Response resp = await req.SendRequest();
            // On a failed save the page stays open and presence recording is not touched.
            if (resp.response_code != "200")
            {
                await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                return;
            }

            //============================================================  
            // Anwesenheitserfassung - wenn ein Auftrag gestartet wurde, 
            // wird die Anwesenheitserfassung gestartet, beim Stoppen aller
            // Aufträge wird sie beendet.
            //============================================================


            if (_data.ConfigData.GetValue("cydara.dispotime.showpresencecostcarrier", "") == "1")
            {
                // START
                if (_pageMode == PageModes.START && _isPresenceMode == false)
                {
                    try
                    {
                        //hole alle Einträge für den Tag und die Person, diese Daten sind zwar auch
                        //in den bereiten Strukturen vorhanden, aber nicht immer aktuell.


                        ReportPersonsDetailList rpdc = await this.GetReportPersonsDetails4Jobs();



                        await ReportPersonDetailHelper.StartPresenceRecording(_jobList, rpdc.ReportPersonDetails, _data.SelectedDate);
                    }
                    catch (Exception ex)
                    {
                        await HandleError(ex);
                        return;
                    }
                }
            }


            // STOP ALL
            if (_pageMode == PageModes.STOPALL)
            {
                try
                {
                    // Daten erneut einlesen - denn die Leistungszeiterfassung wurde vorher gestoppt.

                    ReportPersonsDetailList rpdc = await this.GetReportPersonsDetails4Jobs();
                    
                    await ReportPersonDetailHelper.StopPresenceRecording(rpdc.ReportPersonDetails);

                }
                catch (Exception ex)
                {
                    await HandleError(ex);

                    return;

                }
            }



            // In STOP4START the START page is pushed before this page is removed, so the stack
            // never drops to the page below in between.
            if (_pageMode == PageModes.STOP4START)
            {
                // A new start page has to be opened
                await this.Navigation.PushAsync(new PageDispoTimeEdit(_data, PageModes.START, _jobList, _rpdc,false));

                // And the current stop page has to be closed
                this.Navigation.RemovePage(this);
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Event Handler die bei Drücken des Cancel Buttons aufgerufen wird. Zeigt eine Nachfrage und kehrt bei Bestätigung der Nachfrage
        /// zur vorigen Seite zurück
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnCancelPressed(object sender, EventArgs args)
        {
            if (await DisplayAlert("Leistungserfassungs-Editor", "Möchten Sie die Bearbeitung wirklich abbrechen", "Ja", "Nein"))

                await Navigation.PopAsync();
        }


        /// <summary>
        /// Event Handler die bei Drücken des Lösch Buttons aufgerufen wird. Zeigt eine Nachfrage und entfernt bei Bestätigung der Nachfrage
        /// die Leistungserfassung und kehrt dann zur vorigen Seite zurück
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnDeletePressed(object sender, EventArgs args)
        {
            if (await DisplayAlert("Leistungserfassung entfernen", "Soll dieser Leistungserfassungseintrag wirklich entfernt werden?", "Ja", "Nein"))
            {


                _rpd.is_deleted = true;
                _rpd.reportdate = this._data.SelectedDate;

                TransferReportPersonDetails trp = new TransferReportPersonDetails(_rpd);
                RequestSetDispotimeReportPersonDetails req = new RequestSetDispotimeReportPersonDetails(trp); 

                Response resp = await req.SendRequest();
                // A failed delete is shown through HandleError and the page stays open.
                if (resp.response_code != "200")
                {
                    await HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                    return;
                }
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Event Handler, der bei einem Time Picker Events aufgerufen wird, um den Wert auszulesen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void TimePickerChanged(object sender, EventArgs args)
        {
            // "hh" in a TimeSpan format is the hour part (00 to 23), so 14:05 gives "14:05" and
            // not a 12-hour value.
            string t = this.TimePicker.Time.ToString("hh") + ":" + this.TimePicker.Time.ToString("mm");

            switch (this._pickerMode)
            {
                case PickerModes.TIMEFROM: cmdTimeFrom.Text = "Von: " + t; _employeeFrom = t; break;
                case PickerModes.TIMETO: cmdTimeTo.Text = "Bis: " + t; _employeeTo = t; _employeeToNotSet = false; break;
            }
        }

        /// <summary>
        /// Event Handler, der aufgerufen wird, wenn man auf das Zeitfeld klickt. Öffnet den TimePicker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnTimeFromPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMEFROM;
            if ((_employeeFrom == null) || (_employeeFrom.Equals("")))
            {
                this.TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                // A stored time such as "14:05:00" is parsed as a time on today's date; only hour
                // and minute are used.
                DateTime dt1 = DateTime.Parse(_employeeFrom);
                this.TimePicker.Time = new TimeSpan(dt1.Hour, dt1.Minute, 0);
            }

            // The short delay lets the picker take the new time before it opens.
            await Task.Delay(200);
            this.TimePicker.IsOpen = true;
        }

        /// <summary>
        /// Event Handler, der aufgerufen wird, wenn man auf das Zeitfeld klickt. Öffnet den TimePicker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void OnTimeToPressed(object sender, EventArgs args)
        {
            _pickerMode = PickerModes.TIMETO;
            if ((_employeeTo == null) || (_employeeTo.Equals("")))
            {
                this.TimePicker.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            }
            else
            {
                // In STOP and STOP4START the picker opens on the current time even when an end
                // time is set.
                if (_pageMode == PageModes.STOP||_pageMode == PageModes.STOP4START)
                {
                    DateTime dt1 = DateTime.Now;
                    this.TimePicker.Time = new TimeSpan(dt1.Hour, dt1.Minute, 0);
                }
                else
                {
                    DateTime dt1 = DateTime.Parse(_employeeTo);
                    this.TimePicker.Time = new TimeSpan(dt1.Hour, dt1.Minute, 0);
                }
            }

            await Task.Delay(200);
            this.TimePicker.IsOpen = true;
        }

        /// <summary>
        /// Event Handler for a click on the back button, calls the normal cancel function
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // The back button never closes the page directly; it asks first, like Cancel.
            this.OnCancelPressed(null, null);
            return (true);
        }

        /// <summary>
        /// Get Dispo Time Detail types
        /// </summary>
        /// <returns></returns>
        async Task<ReportPersonDetailTypeList> GetDispoTimeDetailTypes()
        {
            ReportPersonDetailTypeList detailtypes = new ReportPersonDetailTypeList();
            // The page mode name is sent so the server can return the types allowed for START,
            // STOP and the others.
            String mode = _pageMode.ToString();
            String disabletypes = _data.ConfigData.GetValue("cydara.dispotime.disabledetailkeys", "");
            RequestGetDispoTimeDetailTypes request = new RequestGetDispoTimeDetailTypes(_rpd.jobid, _data.SelectedDate, mode, disabletypes);

            Response resp = await request.SendRequest();


            if (resp.response_code == "200")
            {
                detailtypes = (ReportPersonDetailTypeList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonDetailTypeList));
            }
            else
            {
                throw (new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
            }

            return detailtypes;
            
        }

        private void chkIsOutOfOrder_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked == true)
            {
                // The cause field is shown only when work results are allowed by the config.
                sftIsOutOfOrderCause.IsVisible = (_data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1");
            }
            else
            {
                sftIsOutOfOrderCause.IsVisible = false;
            }

            txtIsOutOfOrderCause.IsVisible = sftIsOutOfOrderCause.IsVisible;
        }

        /// <summary>
        /// Reads the current DispoTime entries of the selected date from the server. Returns an empty list on failure.
        /// </summary>
        /// <returns></returns>
        async Task<ReportPersonsDetailList> GetReportPersonsDetails4Jobs()
        {
            // Any failure, including a non-200 reply or an exception, returns an empty list so the
            // presence steps still run.
            ReportPersonsDetailList reportPersonDetailsList = new ReportPersonsDetailList();
            try
            {
                RequestGetDispotimeReportPersonDetails request = new RequestGetDispotimeReportPersonDetails(_data.SelectedDate);
                Response resp = await request.SendRequest();

                if (resp.response_code == "200")
                {
                    reportPersonDetailsList = (ReportPersonsDetailList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonsDetailList));
                }
            }
            catch
            {
            }

            return reportPersonDetailsList;
        }
    }
}
