using CYDARA.Services;
using Syncfusion.XForms.Buttons;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportPartEditErrorDetails : PageBase
    {
        #region DataModel
        /// <summary>
        /// Row type bound by the grid; it copies the three fields from the communication model so
        /// the page owns its own rows.
        /// </summary>
        public class ErrorDetailsDataModel
        {
            public decimal ActualNumber { get; set; }
            public string CatalogueNumber { get; set; }
            public string ErrorDescription { get; set; }

            public ErrorDetailsDataModel(decimal actualNumber, string catalogueNumber, string errorDescription)
            {
                ActualNumber = actualNumber;
                CatalogueNumber = catalogueNumber;
                ErrorDescription = errorDescription;
            }
        }
        #endregion

        #region Templates
        public static DataTemplate NumberHeaderTemplate => CreateHeaderTemplate(" Nr.");
        /// <summary>
        /// The binding path is lowercase while the properties are capitalised, so these templates
        /// only show values if the binding source exposes members under these exact names.
        /// </summary>
        public static DataTemplate NumberCellTemplate => CreateCellTemplate("cataloguenumber");
        public static DataTemplate ErrorDescriptionHeaderTemplate => CreateHeaderTemplate(" Fehlerbeschreibung");
        public static DataTemplate ErrorDescriptionCellTemplate => CreateCellTemplate("errordescription");

        private static DataTemplate CreateHeaderTemplate(string text)
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        /// <summary>
        /// Each call returns a new template whose label binds its text to the given path on the
        /// row's binding context.
        /// </summary>
        private static DataTemplate CreateCellTemplate(string bindingPath)
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 10, 0),
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                label.SetBinding(Label.TextProperty, bindingPath);

                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Horizontal
                };
                layoutPart.Children.Add(new StackLayout
                {
                    Padding = new Thickness(5, 8, 5, 0),
                    Children = { label }
                });
                return layoutPart;
            });
        }
        #endregion

        public ObservableCollection<ErrorDetailsDataModel> Errors { get; set; }

        public PageReportPartEditErrorDetails()
        {
            InitializeComponent();

            Errors = new ObservableCollection<ErrorDetailsDataModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Both keys must be set before this page is shown; a missing key throws, and a value
            // of another type fails the cast.
            var errorList = (List<PartChangesCommunication.ErrorDetailsDataModel>)Application.Current.Properties["PartChangesErrorList"];
            var uploadPartChange = (UploadPartChange)Application.Current.Properties["PartChangesUploadPartChange"];

            LabelPart.Text = $"Teil: {uploadPartChange.CatalogueNumber}, {uploadPartChange.Name}";
            LabelCountNotOk.Text = uploadPartChange.CountNotOk.ToString();
            LabelCountNotOkUsed.Text = uploadPartChange.CountNotOkUsed.ToString();
            // Open is the total minus the used amount; with 5 rejected and 2 used it shows 3. It
            // can show a negative number if more are used than counted.
            LabelCountNotOkOpen.Text = (uploadPartChange.CountNotOk - uploadPartChange.CountNotOkUsed).ToString();
            LabelCountReworked.Text = uploadPartChange.CountReworked.ToString();
            LabelCountReworkedUsed.Text = uploadPartChange.CountReworkedUsed.ToString();
            LabelCountReworkedOpen.Text = (uploadPartChange.CountReworked - uploadPartChange.CountReworkedUsed).ToString();
            LabelCountReworkedOK.Text = uploadPartChange.CountReworkedOK.ToString();
            LabelCountReworkedOKUsed.Text = uploadPartChange.CountReworkedOKUsed.ToString();
            LabelCountReworkedOKOpen.Text = (uploadPartChange.CountReworkedOK - uploadPartChange.CountReworkedOKUsed).ToString();
            LabelCountFailed.Text = uploadPartChange.CountFailed.ToString();
            LabelCountFailedUsed.Text = uploadPartChange.CountFailedUsed.ToString();
            LabelCountFailedOpen.Text = (uploadPartChange.CountFailed - uploadPartChange.CountFailedUsed).ToString();

            // The grid shows the Errors copy, not the shared list, so the copy is rebuilt on every
            // appearance to pick up changes made elsewhere.
            DisplayErrors(errorList);

            // An empty list hides the grid and shows the no-details label instead.
            if (errorList.Count == 0)
            {
                LabelNoErrorDetails.IsVisible = true;
                GridErrorDetails.IsVisible = false;
            }
            else
            {
                LabelNoErrorDetails.IsVisible = false;
                GridErrorDetails.IsVisible = true;
            }
        }

        private void DisplayErrors(List<PartChangesCommunication.ErrorDetailsDataModel> errorList)
        {
            // Clearing first keeps rows from doubling when the page reappears or entries are
            // inserted.
            Errors.Clear();
            foreach (var error in errorList)
            {
                Errors.Add(new ErrorDetailsDataModel(error.ActualNumber, error.CatalogueNumber, error.ErrorDescription));
            }
        }

        private async void ButtonInsert_Clicked(object sender, System.EventArgs e)
        {
            Debug.WriteLine("ButtonInsert_Clicked");

            // This is the same list instance shown on appearing, so entries added here stay in the
            // application properties and are seen by any later reader of that key.
            var errorList = (List<PartChangesCommunication.ErrorDetailsDataModel>)Application.Current.Properties["PartChangesErrorList"];
            var uploadPartChange = (UploadPartChange)Application.Current.Properties["PartChangesUploadPartChange"];

            int rest;

            rest = uploadPartChange.CountNotOk - uploadPartChange.CountNotOkUsed;
            // The loop stops once the list already holds as many entries of this state as are
            // open, so pressing the button again adds nothing more; with 3 open and 1 existing, 2
            // blank entries are added. A zero or negative open count adds none.
            for (int i = 0; (i < rest) && (errorList.FindAll(n => n.ActualNumber == (int)GeneratedStateNOk.Nok).Count < rest); i++)
            {
                // Blank entries use a single space for number and description, so the new rows
                // appear in the grid with empty-looking text.
                errorList.Add(new PartChangesCommunication.ErrorDetailsDataModel((int)GeneratedStateNOk.Nok, " ", " "));
            }
            rest = uploadPartChange.CountReworked - uploadPartChange.CountReworkedUsed;
            for (int i = 0; (i < rest) && (errorList.FindAll(n => n.ActualNumber == (int)GeneratedStateNOk.Nio_Rework).Count < rest); i++)
            {
                errorList.Add(new PartChangesCommunication.ErrorDetailsDataModel((int)GeneratedStateNOk.Nio_Rework, " ", " "));
            }
            rest = uploadPartChange.CountReworkedOK - uploadPartChange.CountReworkedOKUsed;
            for (int i = 0; (i < rest) && (errorList.FindAll(n => n.ActualNumber == (int)GeneratedStateNOk.Nio_Rework_OK).Count < rest); i++)
            {
                errorList.Add(new PartChangesCommunication.ErrorDetailsDataModel((int)GeneratedStateNOk.Nio_Rework_OK, " ", " "));
            }
            rest = uploadPartChange.CountFailed - uploadPartChange.CountFailedUsed;
            for (int i = 0; (i < rest) && (errorList.FindAll(n => n.ActualNumber == (int)GeneratedStateNOk.Nio).Count < rest); i++)
            {
                errorList.Add(new PartChangesCommunication.ErrorDetailsDataModel((int)GeneratedStateNOk.Nio, " ", " "));
            }

            DisplayErrors(errorList);
            // The grid is shown even when nothing was added, so it may appear empty.
            GridErrorDetails.IsVisible = true;
            LabelNoErrorDetails.IsVisible = false;
        }

        private async void ButtonBack_Clicked(object sender, System.EventArgs e)
        {
            Debug.WriteLine("ButtonBack_Clicked");

            // These values are read and not used before leaving the page.
            var errorList = (List<PartChangesCommunication.ErrorDetailsDataModel>)Application.Current.Properties["PartChangesErrorList"];
            var uploadPartChange = (UploadPartChange)Application.Current.Properties["PartChangesUploadPartChange"];

            await Navigation.PopAsync();
        }
    }
}
