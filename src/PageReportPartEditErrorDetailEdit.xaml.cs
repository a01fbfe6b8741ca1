/*
 * Lets the user add or edit one error detail of a report part: a catalogue number, a description
 * and four counts (not OK, reworked, reworked OK, failed). The two constructors pick the mode and
 * the starting field values, and ButtonOK_Clicked writes the fields back into the report part's
 * ErrorDetails. A popup can copy the catalogue number and description from the matching job part's
 * catalogue instead of typing them. Every count edit and every OnAppearing runs UpdateStatistics,
 * which shows, per count, the report part's total, the amount already assigned to details and the
 * amount still open.
 */
using System;

using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Storage;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportPartEditErrorDetailEdit : PageBase
    {
        Syncfusion.XForms.PopupLayout.SfPopupLayout CatalogueSelector;

        /// <summary>
        /// The detail being written: a fresh object in INSERT mode, the caller's object in EDIT
        /// mode.
        /// </summary>
        CYDARA.Models.ErrorDetail _errorDetail;
        CYDARA.Models.ReportPart _reportPart;
        CYDARA.Models.Job _job;
        CYDARA.Models.Report _rep;

        enum PageModes
        {
            NOTASSIGNED,
            INSERT,
            EDIT
        }
        /// <summary>
        /// Chosen by the constructor and read only by ButtonOK_Clicked. NOTASSIGNED is only the
        /// starting value, so a constructed page is always INSERT or EDIT.
        /// </summary>
        PageModes _pageMode = PageModes.NOTASSIGNED;

        /// <summary>
        /// Insert mode: fields start as the XAML leaves them, and the new detail joins ErrorDetails
        /// only when OK is pressed.
        /// </summary>
        public PageReportPartEditErrorDetailEdit(DataManager data, CYDARA.Models.Job job , CYDARA.Models.Report rep, CYDARA.Models.ReportPart reportPart)
        {
            _data = data;
            _job = job;
            _rep = rep;

            _reportPart = reportPart;
            _errorDetail = new CYDARA.Models.ErrorDetail();

            _pageMode = PageModes.INSERT;

            InitializeComponent();
            SetTitle("Hinzufügen", "Bericht - Werkteil - Fehlerdetails");
            LabelPart.Text = "Fehlerdetails zu " + _reportPart.partnumber1;

            CreateCatalogueSelector();
        }

        /// <summary>
        /// Edit mode: the form is filled from errordetail, whose fields are overwritten in place on
        /// OK.
        /// </summary>
        public PageReportPartEditErrorDetailEdit(DataManager data, CYDARA.Models.Job job, CYDARA.Models.Report rep, CYDARA.Models.ReportPart reportPart , CYDARA.Models.ErrorDetail errordetail)
        {
            _data = data;
            _job = job;
            _rep = rep;

            _reportPart = reportPart;
            _errorDetail = errordetail;  

            _pageMode = PageModes.EDIT;

            InitializeComponent();
            SetTitle("Bearbeiten", "Bericht - Werkteil - Fehlerdetails");
            LabelPart.Text = "Fehlerdetails zu " + _reportPart.partnumber1;

            cmbCatalogueNumber.Text = _errorDetail.cataloguenumber;
            cmbErrorDescription.Text = _errorDetail.errordescription;
            txtNotOK.Text = _errorDetail.countnotok.ToString();
            txtReworked.Text = _errorDetail.countreworked.ToString();
            txtReworkedOK.Text = _errorDetail.countreworkedok.ToString();
            txtFailed.Text = _errorDetail.countfailed.ToString();

            CreateCatalogueSelector();
        }

        /// <summary>
        /// Builds the popup once per page, but the template lambda only runs when the popup creates
        /// its content, so it reads _job.Parts at that time.
        /// </summary>
        private void CreateCatalogueSelector()
        {
            CatalogueSelector = new SfPopupLayout();
            CatalogueSelector.PopupView.HeaderTitle = "Fehlerkatalog";
            CatalogueSelector.PopupView.HeightRequest = 190;
            CatalogueSelector.PopupView.WidthRequest = 500;
            CatalogueSelector.PopupView.ShowHeader = true;
            CatalogueSelector.PopupView.ShowFooter = false;

            CatalogueSelector.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                ViewCell Cell = new ViewCell();

                StackLayout ContentStackLayout = new StackLayout() { BackgroundColor = Color.White };

                SfComboBox ErrorDetail_cmbDetails = new SfComboBox();
                // No break: if several job parts match the partguid, the last one supplies the
                // list.
                foreach (CYDARA.Models.JobPositionPart p in _job.Parts)
                {
                    if (p.guid == _reportPart.partguid)
                    {
                        ErrorDetail_cmbDetails.DataSource = p.errordetails;
                        if (p.errordetails.Count > 0) ErrorDetail_cmbDetails.SelectedIndex = 0;
                    }
                }
                // The items are shown by their FullName property.
                ErrorDetail_cmbDetails.DisplayMemberPath = "FullName";
                ErrorDetail_cmbDetails.ShowClearButton = false;
                ErrorDetail_cmbDetails.DropDownTextSize = 14;
                ErrorDetail_cmbDetails.ShowBorder = false;
                
                ContentStackLayout.Children.Add(ErrorDetail_cmbDetails);

                StackLayout buttonStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Button OKButton = new Button()
                {
                    HeightRequest = 40,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    TextColor = Color.Black,
                    Text = "Übernehmen",
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(10)
                };

                // Copies only catalogue number and description into the page; counts stay as
                // typed. With nothing selected the popup closes without changes.
                OKButton.Clicked += (sender, e) =>
                {
                    if (ErrorDetail_cmbDetails.SelectedItem != null)
                    {
                        cmbCatalogueNumber.Text = ((CYDARA.Models.ErrorDetail)ErrorDetail_cmbDetails.SelectedItem).cataloguenumber;
                        cmbErrorDescription.Text = ((CYDARA.Models.ErrorDetail)ErrorDetail_cmbDetails.SelectedItem).errordescription;
                    }
                    CatalogueSelector.IsOpen = false;
                };

                Button CancelButton = new Button()
                {
                    HeightRequest = 40,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    TextColor = Color.Black,
                    Text = "Abbrechen",
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 10, 10, 10)
                };

                CancelButton.Clicked += (sender, e) =>
                {
                    CatalogueSelector.IsOpen = false;
                };
                buttonStackLayout.Children.Add(OKButton);
                buttonStackLayout.Children.Add(CancelButton);
                ContentStackLayout.Children.Add(buttonStackLayout);

                Cell.View = ContentStackLayout;
                return Cell;
            });
        }

        /// <summary>
        /// Refreshes the totals whenever the page is shown again, for example after returning from
        /// the error details list.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            UpdateStatistics();
        }

        /// <summary>
        /// Open = total for the part minus what all details use, with the detail on this page
        /// counted by its text fields instead of its stored values.
        /// </summary>
        private void UpdateStatistics()
        {
            LabelCountNotOk.Text = _reportPart.count_notok.ToString();

            LabelCountReworked.Text = _reportPart.count_reworked.ToString();
            LabelCountReworkedOK.Text = _reportPart.count_reworked_ok.ToString();

            LabelCountFailed.Text = _reportPart.count_failed.ToString();

            int used_cnt_notok = 0;
            int used_cnt_reworked = 0;
            int used_cnt_reworked_ok = 0;
            int used_cnt_failed = 0;

            foreach (CYDARA.Models.ErrorDetail e in _reportPart.ErrorDetails)
            {
                used_cnt_notok += e.countnotok;
                used_cnt_reworked += e.countreworked;
                used_cnt_reworked_ok += e.countreworkedok;
                used_cnt_failed += e.countfailed;
            }
            // Removes the stored counts of the detail being edited and adds the typed ones.
            // Example: count_notok 10, listed details 3 and 4, editing the 4 and typing 6 gives
            // 3+4-4+6 = 9 used and 1 open. A negative open value is shown as is.
            used_cnt_notok = used_cnt_notok - _errorDetail.countnotok + ParseCount(txtNotOK.Text);
            used_cnt_reworked = used_cnt_reworked - _errorDetail.countreworked + ParseCount(txtReworked.Text);
            used_cnt_reworked_ok = used_cnt_reworked_ok - _errorDetail.countreworkedok + ParseCount(txtReworkedOK.Text);
            used_cnt_failed = used_cnt_failed - _errorDetail.countfailed + ParseCount(txtFailed.Text);

            LabelCountNotOkUsed.Text = used_cnt_notok.ToString();
            LabelCountReworkedUsed.Text = used_cnt_reworked.ToString();
            LabelCountReworkedOKUsed.Text = used_cnt_reworked_ok.ToString();
            LabelCountFailedUsed.Text = used_cnt_failed.ToString();

            LabelCountNotOkOpen.Text = (_reportPart.count_notok - used_cnt_notok).ToString();
            LabelCountReworkedOpen.Text = (_reportPart.count_reworked - used_cnt_reworked).ToString();
            LabelCountReworkedOKOpen.Text = (_reportPart.count_reworked_ok - used_cnt_reworked_ok).ToString();
            LabelCountFailedOpen.Text = (_reportPart.count_failed - used_cnt_failed).ToString();
        }

        /// <summary>
        /// Leaves only after the user confirms; the object is not touched, though an EDIT detail
        /// may still hold values from earlier saves.
        /// </summary>
        private async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Werkteile-Erfassung", "Möchten Sie die Bearbeitung wirklich abbrechen", "Ja", "Nein"))
            {
                await Navigation.PopAsync();
            }
        }

        private async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            // INSERT adds the object to ErrorDetails; EDIT only changes the object passed in,
            // which is assumed to be in the list already.
            if (_pageMode == PageModes.INSERT)
            {
                _errorDetail.cataloguenumber = cmbCatalogueNumber.Text;
                _errorDetail.errordescription = cmbErrorDescription.Text;
                _errorDetail.countnotok = ParseCount(txtNotOK.Text);
                _errorDetail.countreworked = ParseCount(txtReworked.Text);
                _errorDetail.countreworkedok = ParseCount(txtReworkedOK.Text);
                _errorDetail.countfailed = ParseCount(txtFailed.Text);

                // Added once per page, since the page pops right after.
                _reportPart.ErrorDetails.Add(_errorDetail);
            }
            else
            {
                _errorDetail.cataloguenumber = cmbCatalogueNumber.Text;
                _errorDetail.errordescription = cmbErrorDescription.Text;
                _errorDetail.countnotok = ParseCount(txtNotOK.Text);
                _errorDetail.countreworked = ParseCount(txtReworked.Text);
                _errorDetail.countreworkedok = ParseCount(txtReworkedOK.Text);
                _errorDetail.countfailed = ParseCount(txtFailed.Text);
            }
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Returning true stops the default back navigation; the confirmation dialog decides
        /// whether to pop. The handler is async void, so it is started, not awaited, and its null
        /// arguments are never read.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ButtonCancel_Clicked(null, null);
            return true;
        }

        /// <summary>
        /// The other page gets the same job, report and report part objects, so its changes show up
        /// here in the next UpdateStatistics.
        /// </summary>
        private async void ButtonErrorDetails_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageReportPartEditErrorDetails(_data, _job, _rep, _reportPart));
        }

        /// <summary>
        /// Each keystroke in a count field recomputes the statistics, so intermediate text, such as
        /// an emptied field, reaches ParseCount.
        /// </summary>
        private void OnValueChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStatistics();
        }

        /// <summary>
        /// Checks the same guid match the popup uses, so the popup is never opened with an empty
        /// list.
        /// </summary>
        private async void ButtonCatalogueSelector_Clicked(object sender, EventArgs e)
        {
            bool found = false;
            foreach(CYDARA.Models.JobPositionPart jp in _job.Parts)
            {
                if (jp.guid == _reportPart.partguid)
                {
                    if (jp.errordetails.Count > 0) found = true;
                }
            }

            if (found == false)
            {
                await DisplayAlert("Fehlerdetail-Katalog", "Für dieses Werkteil sind keine Katalogfehlerdetails vorhanden", "OK");
            }
            else
            {
                CatalogueSelector.Show(false);
            }
        }
    }
}
