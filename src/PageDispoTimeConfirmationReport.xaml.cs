/*
 * Shows and captures a signed confirmation of work for one client. It takes from a list the
 * work-time entries that match the passed entry's client (and, if configured, its item) and share
 * its signature id, and shows them as encoded HTML. If that entry has no signature id, a customer
 * and a technician can sign; otherwise the stored confirmation is loaded from the server and shown
 * read-only. The constructor chooses the mode and builds the read-only image views, which
 * OnAppearing fills. OnSave repeats the entry filter so the report it sends covers the shown
 * entries, and it closes the page on a 200 reply.
 */
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    /// <summary>
    /// Berichtsseite – erstellt einen Tätigkeitsbericht
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDispoTimeConfirmationReport : PageBase
    {
        /// <summary>
        /// Full set of person-level entries; OnAppearing and OnSave both filter it against _rpd,
        /// which is the reference for client, item and signature id.
        /// </summary>
        private ReportPersonsDetailList _rpdc;
        /// <summary>
        /// Searched by person group id to find the item name and the flag that hides worktime in
        /// reports.
        /// </summary>
        private JobList _jobList;
        private ReportPersonDetail _rpd;
        /// <summary>
        /// Created only in read-only mode; OnAppearing writes the decoded stored signatures into
        /// them, so in editable mode they stay null.
        /// </summary>
        private Xamarin.Forms.Image _imgSig;
        private Xamarin.Forms.Image _imgSigStaff;

        private string localPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        private string reportDateString = "";

        /// <summary>
        /// Berichtsseite – erstellt einen Bericht über einen eintägigen Einsatz
        /// </summary>
        /// <param name="data">Basisdaten</param>
        /// <param name="rpdc">Berichte auf Auftragnehmerebene (vorher erstellt)</param>
        /// <param name="joblist">Aufträge</param>
        /// <param name="rpd">Berichte auf Auftragnehmerebene, die quittiert werden</param>
        public PageDispoTimeConfirmationReport(DataManager data, ReportPersonsDetailList rpdc, JobList joblist, ReportPersonDetail rpd)
        {
            _data = data;
            _rpdc = rpdc;
            _rpd = rpd;
            _jobList = joblist;

            InitializeComponent();

            signaturePad.ClearText = "Löschen";
            signaturePad.CaptionText = "Unterschrift Auftraggeber";

            signaturePadStaff.ClearText = "Löschen";
            signaturePadStaff.CaptionText = "Unterschrift Techniker";

            ButtonOK.BackgroundColor = _data.AccentColor;
            ButtonCancel.BackgroundColor = _data.AccentColor;

            SetTitle("Tätigkeitsnachweis", "");

           

            // Wenn der Nachweis bereits abgeschlossen ist
            if (rpd.signatureguid != "")
            {
                // Bearbeitung ist nicht mehr möglich
                signaturePad.IsVisible = false;
                signaturePadStaff.IsVisible = false;
                txtName.IsEnabled = false;
                cmbSpecialInfo.IsEnabled = false;

                SetTitle("Tätigkeitsbestätigung (schreibgeschützt)", "");

                ButtonOK.IsVisible = false;
                ButtonCancel.Text = "Schließen";
                // With OK hidden, the cancel button moves to the first column and spans both,
                // filling the button row.
                ButtonCancel.SetValue(Grid.ColumnProperty, 0);
                ButtonCancel.SetValue(Grid.ColumnSpanProperty, 2);

                _imgSig = new Image();
                _imgSig.BackgroundColor = Xamarin.Forms.Color.Transparent;

                _imgSigStaff = new Image();
                _imgSigStaff.BackgroundColor = Xamarin.Forms.Color.Transparent;

                Xamarin.Forms.Label lblSigLabel = new Xamarin.Forms.Label();
                lblSigLabel.Text = "Unterschrift Auftraggeber";
                lblSigLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

                Xamarin.Forms.Label lblSigStaffLabel = new Xamarin.Forms.Label();
                lblSigStaffLabel.Text = "Unterschrift Techniker";
                lblSigStaffLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

                // The image takes row 0, where the signature pad sat before it was hidden.
                GridSigPad.Children.Add(_imgSig, 0, 0);
                GridSigPad.ForceLayout();

                // The caption goes into a new row of height 30; index 1 refers to that added row
                // only if the grid declares exactly one row beforehand.
                GridSigPad.RowDefinitions.Add(new RowDefinition());
                GridSigPad.RowDefinitions[1].Height = 30;
                GridSigPad.Children.Add(lblSigLabel, 0, 1);

                GridSigPad.ForceLayout();

                GridSigPadStaff.Children.Add(_imgSigStaff, 0, 0);
                GridSigPad.ForceLayout();

                GridSigPadStaff.RowDefinitions.Add(new RowDefinition());
                GridSigPadStaff.RowDefinitions[1].Height = 30;
                GridSigPadStaff.Children.Add(lblSigStaffLabel, 0, 1);

                GridSigPad.ForceLayout();
            }
        }



        /// <summary>
        /// Seiten-Initialisierung
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            lblHeader.Text = "Tätigkeitsnachweis";
            string description = "";


            bool groupByCCM = false;
            // The default mode groups by client alone; "groupbyccmitem" also requires the item id
            // to match the reference entry.
            string reportMode = _data.ConfigData.GetValue("cydara.dispotime.confirmationreportmode", "groupbyclient");
            if (reportMode == "groupbyccmitem")
            {
                groupByCCM = true;
            }

            // Verdichtete Berichte auf Personalebene auswerten
            foreach (ReportPersonDetail rpd in _rpdc.ReportPersonDetails)
            {
                // Relevanter Eintrag?

                if ((rpd.clientid == _rpd.clientid) && ((rpd.ccmitemguid == _rpd.ccmitemguid) || !groupByCCM))
                {
                    // Zusätzlich nur die zum gegenwärtigen Zeitpunkt offenen Einträge
                    if (
                        ((rpd.detailtype.key == "work_time") || (rpd.detailtype.key == "work_time_netto")) &&
                        (rpd.signatureguid == _rpd.signatureguid))
                    {
                        // Matching entries share the reference's client, its item when grouping by
                        // item, a type of work_time or work_time_netto, and its signature id. An
                        // unsigned reference therefore collects all entries with an empty id, and
                        // a signed one collects that confirmation's entries. The header is
                        // overwritten on each match, so the last match's client line remains.
                        lblHeaderClient.Text = rpd.ClientAndLocationNameLine;

                        // Anzeigen
                        string s;
                        string pg = rpd.persongroupguid;
                        string ccmitemname = "";
                        bool suppressWorktime = false;
                        // Every job of the entry's person group is checked: the item name comes
                        // from the last such job, and worktime is hidden if any matching person
                        // group has the flag "1". The break leaves only the inner loop.
                        foreach (Job j in _jobList.Jobs)
                        {
                            if (j.persongroupguid == pg)
                            {
                                ccmitemname = j.ccmitemname;

                                foreach (PersonGroup pg0 in j.PersonGroupList)
                                {
                                    if (pg0.Guid == pg)
                                    {
                                        if (pg0.SuppressWorktimeInReports == "1")
                                        {
                                            suppressWorktime = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (!suppressWorktime)
                        {
                            switch (rpd.detailtype.key)
                            {
                                case "work_time_netto":
                                    {
                                        // Net entries print the stored hour value directly instead
                                        // of computing it from begin and end.
                                        s = "<strong>" + Html(rpd.jobnumber) + ": " + Html(rpd.employee_value.ToString()) + "h</strong><br/>";
                                        break;
                                    }
                                default:
                                    {


                                        // Begin and end are converted to dates and subtracted; for
                                        // example begin 08:00 and end 16:30 give 8.5 hours,
                                        // printed as 8.50 with the current culture's decimal
                                        // separator.
                                        TimeSpan ts = Convert.ToDateTime(rpd.employee_end).Subtract(Convert.ToDateTime(rpd.employee_begin));

                                        s = "<strong>" + Html(rpd.jobnumber) + ": " + Html(rpd.employee_begin_readable) + " bis " + Html(rpd.employee_end_readable) + " - " + ts.TotalHours.ToString("#0.00") + "h</strong><br/>";
                                        break;
                                    }
                            }

                        } else
                        {
                            // With worktime suppressed only the job number is shown, for both
                            // entry types.
                            s = "<strong>" + Html(rpd.jobnumber) + "</strong><br/>";
                        }

                        // Every value passes through Html before concatenation, so markup
                        // characters in names or descriptions show up as text in the report.
                        s += "<i>Leistung: " + Html(rpd.persongroupname) + "</i><br/>";
                        if(ccmitemname != "") s += "<i>Bezogen auf: " + Html(ccmitemname) + "</i><br/>";

                        if (rpd.description.Trim() != "") s += Html(rpd.description) + "<br/>";

                        // Result and out-of-order lines appear only when this configuration key is
                        // "1"; any result key other than "ok" is reported as defects.
                        if ((_data.ConfigData.GetValue("cydara.dispotime.allowworkresult", "0") == "1"))

                        {
                            if (rpd.result.ResultKey != "ok") { s += "<i>Es sind Mängel aufgetreten.</i><br/>"; if (rpd.problems.Trim() != "") s += Html(rpd.problems.Trim()) + "<br/>"; }
                            else { s += "<i>Es sind keine Mängel aufgetreten.</i><br/>"; }

                            if (rpd.is_outoforder)
                            {
                                s += "<i>!!! Anlage ist außer Betrieb !!!</i><br/>";
                                if (rpd.is_outoforder_cause.Trim() != "") s += Html(rpd.is_outoforder_cause.Trim()) + "<br/>";
                            }
                        }



                        s = s ?? "";
                        // Each entry is followed by a break and blank lines, which separates the
                        // entries.
                        description = description + s + "<br/>\n\n";
                    }
                }
            }
            ReportText.Text = description;

            if (_rpd.signatureguid != "")
            {
                // vorhandenen Datensatz aufrufen...
                try
                {
                    // In read-only mode the name, special info, date and both signature images
                    // come from the stored confirmation rather than from the page inputs.
                    ConfirmationReport cf = await GetConfirmationReport(_rpd.signatureguid);

                    txtName.Text = cf.SignatureName;
                    cmbSpecialInfo.Text = cf.SpecialInfo;
                    lblHeaderDate.Text = cf.SignatureDate.ToString("dddd, dd. MMM yy HH:mm");
                    try
                    {
                        // Each image is decoded on its own, and a bad or missing Base64 value
                        // leaves only that image empty because the exception is swallowed. The
                        // stream is not disposed because the image source reads it later through
                        // the lambda.
                        byte[] sig = Convert.FromBase64String(cf.Signature);
                        MemoryStream sigStream = new MemoryStream(sig);
                        _imgSig.Source = Xamarin.Forms.ImageSource.FromStream(() => sigStream);
                    }
                    catch (Exception ex) { }

                    try
                    {
                        byte[] sigStaff = Convert.FromBase64String(cf.SignatureStaff);
                        MemoryStream sigStaffStream = new MemoryStream(sigStaff);
                        _imgSigStaff.Source = Xamarin.Forms.ImageSource.FromStream(() => sigStaffStream);
                    }
                    catch (Exception ex) { }

                }

                catch (Exception e)
                {
                    // Request failures, including a non-200 reply thrown by GetConfirmationReport,
                    // end here.
                    await HandleError(e);
                }
            } else
            {
                // For a new confirmation the header shows the time the page appeared; OnSave
                // stamps its own time when sending.
                lblHeaderDate.Text = DateTime.Now.ToString("dddd, dd. MMM yy HH:mm");
            }

        }

        private static string Html(string value)
        {
            // WebUtility.HtmlEncode escapes characters such as <, >, & and quotes so that values
            // cannot inject markup into the report text.
            return WebUtility.HtmlEncode(value);
        }

        private async void OnSave(System.Object sender, EventArgs args)
        {
            try
            {
                // The customer signature is optional: a null stream leaves img_bytes null, and the
                // report is then sent with an empty signature string.
                Stream img = await signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true);
                byte[] img_bytes = null;
                if (img != null)
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        img.CopyTo(memoryStream);
                        img_bytes = memoryStream.ToArray();
                    }
                }

                // The technician signature is required; without a stream the user is told, and
                // nothing is sent.
                Stream imgStaff = await signaturePadStaff.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png, true, true );
                byte[] img_bytes_staff;
                if (imgStaff != null)
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        imgStaff.CopyTo(memoryStream);
                        img_bytes_staff = memoryStream.ToArray();
                    }
                }
                else
                {
                    await DisplayAlert("Unterschrift fehlt", "Die Techniker-Unterschrift ist zum Absenden dieses Tätigkeitsnachweises notwendig.", "OK");
                    return;
                }

                    ConfirmationReport r = new ConfirmationReport();
                    r.SignatureName = txtName.Text;
                    r.Signature = "";
                    if (img_bytes != null) r.Signature = System.Convert.ToBase64String(img_bytes);
                    r.SignatureStaff = "";
                    if (img_bytes_staff != null) r.SignatureStaff = System.Convert.ToBase64String(img_bytes_staff);

                    // The signing time is taken at send time, not when the page opened.
                    r.SignatureDate = DateTime.Now;

                    bool groupByCCM = false;
                    string reportMode = _data.ConfigData.GetValue("cydara.dispotime.confirmationreportmode", "groupbyclient");
                    if (reportMode == "groupbyccmitem")
                    {
                        groupByCCM = true;
                    }

                    // Verdichtete Berichte auf Personalebene auswerten
                    System.Collections.ObjectModel.ObservableCollection<ReportPersonDetail> items = new System.Collections.ObjectModel.ObservableCollection<ReportPersonDetail>();
                    // Uses the same filter as OnAppearing; the two must stay identical so that the
                    // report sent covers exactly the entries the signer saw.
                    foreach (ReportPersonDetail rpd in _rpdc.ReportPersonDetails)
                    {
                        // Relevanter Eintrag?
                        if ((rpd.clientid == _rpd.clientid) && ((rpd.ccmitemguid == _rpd.ccmitemguid) || !groupByCCM))
                        {
                            // Zusätzlich nur die zum gegenwärtigen Zeitpunkt offenen Einträge
                            if (
                                ((rpd.detailtype.key == "work_time") || (rpd.detailtype.key == "work_time_netto")) &&
                                (rpd.signatureguid == _rpd.signatureguid))
                            {
                                items.Add(rpd);
                            }
                        }
                    }
                    r.ReportPersonDetails = items;
                    r.SpecialInfo = cmbSpecialInfo.Text;

                // A reply other than 200 is shown through HandleError and keeps the page open, as do
                // exceptions from the request, which show their message.
                Response resp = await this.SendReport(r);
                if (resp.response_code != "200")
                {
                    // int.Parse throws on a non-numeric code, and the outer catch then shows that
                    // as a plain error message.
                    await HandleError(new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message));
                    return;
                }

                // Seite wird nach dem Senden wieder geschlossen

                await Navigation.PopAsync();

            }
            catch (Exception e)
            {
                // Any exception, including network errors from SendReport, is shown as an alert,
                // and the page stays open for another try.
                await DisplayAlert("Fehler", e.Message, "OK");
            }
        }

        private async Task<Response> SendReport(ConfirmationReport dr)
        {
            // Report an den Server übersenden
            TransferConfirmationReport tr = new TransferConfirmationReport(dr);
            // The report is wrapped in a transfer object, and the request's reply is returned
            // unchecked; OnSave inspects its code.
            RequestSetDispoTimeConfirmationReport requestSendReport = new RequestSetDispoTimeConfirmationReport(tr);
            return await requestSendReport.SendRequest();
        }

        /// <summary>
        /// gefangenen Back-Button "behandeln"
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, and the page is then popped
            // explicitly on the main thread, as OnCancel does.
            Device.BeginInvokeOnMainThread(async () => {
                await Navigation.PopAsync();
            });
            return true;
        }

        /// <summary>
        /// Aktion: zur vorherigen Seite zurückgehen 
        /// </summary>
        private async void OnCancel(System.Object sender, EventArgs args)
        {

            await Navigation.PopAsync();
        }

        private async Task<ConfirmationReport> GetConfirmationReport(string signatureid)
        {

            RequestGetDispotimeConfirmationReport request = new RequestGetDispotimeConfirmationReport(signatureid);

            Response resp = await request.SendRequest();

            if (resp.response_code == "200")
            {
                // On a 200 reply the data node is turned into XML text and deserialized into a
                // ConfirmationReport. Any other code is thrown as an exception carrying the code
                // and message, which OnAppearing passes to HandleError.
                return (ConfirmationReport)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ConfirmationReport));
            }
            else
            {
                throw new PriteZoAPIException(int.Parse(resp.response_code), resp.response_message);
            }
        }
    }
}
