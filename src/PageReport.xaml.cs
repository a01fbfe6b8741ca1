/*
 * Shows one job's report for a date and shift as a grid of report parts grouped by a single key,
 * and lets the user add, edit, duplicate or delete parts. The constructor stores the job, date and
 * shift, fills the header labels and builds the long-press popup. Each time the page appears,
 * UpdateParts fetches the report through GetReport on a background task and fills the grid on the
 * main thread. Tapping a row edits it. A long press stores the row in _selectedPart and opens the
 * popup, whose buttons lead to insert, edit, clone or delete. Insert, edit and clone first load
 * the job through GetJob and open PageReportPartEdit with it and _rep; delete sends a request and
 * then reloads the report.
 */
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Models;
using static CYDARA.Models.Shift;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.Buttons;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReport : PageBase
    {
        /// <summary>
        /// The report last loaded by UpdateParts. The delete request takes its job id and date from
        /// it, and every call to PageReportPartEdit passes it on.
        /// </summary>
        private Report _rep;
        private Job _job;
        private Models.Shift.Shifts _shift;
        private DateTime _date;
        /// <summary>
        /// The row under the most recent long press, or null when that press was not on a data row.
        /// </summary>
        private ReportPart _selectedPart;

        /// <summary>
        /// Built once in the constructor. Each of its buttons closes it before doing anything else.
        /// </summary>
        private SfPopupLayout contextMenu;

        public PageReport(Storage.DataManager data, Job job, DateTime date, Models.Shift.Shifts shift)
        {
            _data = data;
            _job = job;
            _shift = shift;
            _date = date;
            InitializeComponent();
            SetTitle("Bericht", "");

            // Single grouping with "{Key}" as the caption format, so each group header shows only
            // its key value.
            GridParts.GridStyle = new DataGridStyle1();
            GridParts.GroupCaptionTextFormat = "{Key}";
            GridParts.GroupingMode = GroupingMode.Single;

            GridParts.QueryCellStyle += new EventHandler<QueryCellStyleEventArgs>(GridParts_QueryCellStyle);

            LabelJobNumber.Text = _job.JobNumberAndTitle + " (" + _job.clientname + ")";
            // The format gives the full weekday name, a two-digit day, the abbreviated month and a
            // four-digit year, in the current culture.
            LabelDate.Text = _date.ToString("dddd, dd. MMM. yyyy");
            // Any shift value other than these three shows the label for all shifts.
            switch (_shift)
            {
                case Shifts.EARLY:
                    LabelShift.Text = "Frühschicht";
                    break;
                case Shifts.LATE:
                    LabelShift.Text = "Spätschicht";
                    break;
                case Shifts.NIGHT:
                    LabelShift.Text = "Nachtschicht";
                    break;
                default:
                    LabelShift.Text = "Alle Schichten";
                    break;
            }

            contextMenu = new SfPopupLayout();
            contextMenu.PopupView.HeaderTitle = "Aktionen";
            contextMenu.PopupView.HeightRequest = 240;
            contextMenu.PopupView.WidthRequest = 250;
            contextMenu.PopupView.ShowHeader = true;
            contextMenu.PopupView.ShowFooter = false;
            // The template adds four actions, with a one-pixel gray line above delete. The line's
            // width is read from contextMenu.Width when the template is built.
            contextMenu.PopupView.ContentTemplate = new DataTemplate(() => {
                var viewCell = new Xamarin.Forms.ViewCell();
                var stack = new StackLayout();
                stack.BackgroundColor = Color.White;
                Button buttonNew = new Button { HeightRequest = 40, BackgroundColor = Color.White, Text = "Neue Erfassung" };
                buttonNew.Clicked += this.OnContextMenuClickNew;
                stack.Children.Add(buttonNew);
                Button buttonEdit = new Button { HeightRequest = 40, BackgroundColor = Color.White, Text = "Datensatz bearbeiten" };
                buttonEdit.Clicked += this.OnContextMenuClickEdit;
                stack.Children.Add(buttonEdit);
                Button buttonClone = new Button { HeightRequest = 40, BackgroundColor = Color.White, Text = "Datensatz duplizieren" };
                buttonClone.Clicked += this.OnContextMenuClickClone;
                stack.Children.Add(buttonClone);
                stack.Children.Add(new BoxView { Color = Color.LightGray, WidthRequest = contextMenu.Width, HeightRequest = 1 });
                Button buttonDelete = new Button { HeightRequest = 40, BackgroundColor = Color.White, Text = "Datensatz entfernen" };
                buttonDelete.Clicked += this.OnContextMenuClickDelete;
                stack.Children.Add(buttonDelete);
                viewCell.View = stack;
                return viewCell;
            });
        }

        /// <summary>
        /// OnAppearing also runs when the user returns from PageReportPartEdit, so the report is
        /// reloaded after every insert, edit or clone.
        /// </summary>
        protected override async void OnAppearing()
        {
            UpdateParts();
            base.OnAppearing();
        }

        protected void UpdateParts()
        {
            // The request runs off the UI thread, so it does not block the page; grid and label
            // changes are sent back to the main thread below.
            Task.Run(async () => {
                try
                {
                    _rep = await GetReport();
                }
                catch (Exception e)
                {
                    // HandleError's result decides whether to go on. On false the grid is left as
                    // it was.
                    if (!await HandleError(e)) return;
                }

                await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                {
                    GridParts.GridStyle = new DataGridStyle1();
                    GridParts.ItemsSource = _rep.Parts;
                    GridParts.IsBusy = false;
                    // Exactly one of the empty-report label and the grid is visible at a time.
                    LabelNoParts.IsVisible = (_rep.Parts.Count == 0);
                    GridParts.IsVisible = (_rep.Parts.Count > 0);
                });
            });
        }

        private void GridParts_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            // RowIndex 0 is the header row and keeps its normal style. Data rows in these three
            // columns get a light gray background, and Handled marks the style as set.
            if ((e.Column.MappingName == "partnumber1" || e.Column.MappingName == "part_containernumber" || e.Column.MappingName == "ShiftNameShort") && e.RowIndex > 0)
            { 
                    e.Style.BackgroundColor = Color.FromHex("#f7f7f7");
                    e.Handled = true;
            }
        }

        private async void OnGridTapped(object sender, GridTappedEventArgs e)
        {
            // RowData is null for taps that do not hit a data row, and those taps are ignored.
            if (e.RowData != null)
            {
                await OnEditPart((ReportPart)e.RowData);
            }
        }

        private async void OnContextMenuClickNew(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            OnInsertPart(sender, args);
        }

        private async void OnContextMenuClickEdit(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            // _selectedPart is only set by a long press, and this menu is opened only there, so it
            // holds the row that was pressed; it is null if the press was not on a data row, and
            // then there is nothing to edit (nor to duplicate).
            if (_selectedPart != null)
                await OnEditPart(_selectedPart);
        }

        private async void OnContextMenuClickDelete(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            if (_selectedPart != null)
            {
                if (await DisplayAlert("Datensatz löschen", "Möchten Sie diesen Datensatz wirklich aus diesem Bericht löschen?", "Ja", "Nein"))
                {
                    // Convert.ToDateTime requires _rep.date to parse as a date; the request
                    // carries the part itself together with the report's job id.
                    var req = new RequestSetDispotimeReportPart(_selectedPart, _rep.jobid, Convert.ToDateTime(_rep.date), true);
                    Response resp;
                    try
                    {
                        resp = await req.SendRequest();
                    }
                    catch (Exception ex)
                    {
                        // Without a data connection the request throws; the row stays.
                        await HandleError(ex);
                        return;
                    }
                    // A non-"200" code is passed through Convert.ToInt16, so it must be a number
                    // that fits in a short. Otherwise that conversion throws instead of showing
                    // the API error.
                    if (resp.response_code != "200")
                    {
                        HandleError(new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message));
                        return;
                    }
                    // The report is reloaded only after a successful delete, so the row disappears
                    // only once the server has accepted the request.
                    UpdateParts();
                }
            }
        }

        private async void OnContextMenuClickClone(object sender, EventArgs args)
        {
            contextMenu.IsOpen = false;
            if (_selectedPart != null)
                await OnClonePart(_selectedPart);
        }

        private async void OnInsertPart(object sender, EventArgs e)
        {
            Job j;
            try
            {
                // The job is fetched again for the report's date rather than taken from _job. Its
                // Parts list decides whether anything can be recorded.
                j = await GetJob();
            }
            catch (Exception ex)
            {
                // A failed job request (e.g. an expired session) is shown like a failed report fetch.
                await HandleError(ex);
                return;
            }
            // GetJob returns null when the job list is empty; such a job has no parts to record.
            if (j != null && j.Parts.Count > 0)
            {
                // false with a null part opens an empty new record, while OnClonePart passes true
                // with the source part to prefill a copy.
                await Navigation.PushAsync(new PageReportPartEdit(_data, j, _rep, false, null));
            }
            else
            {
                await DisplayAlert("Keine Werkteile vorhanden", "In diesem Auftrag sind keine Werkteile, die in einem Bericht verwendet werden könnten", "OK");
            }
        }

        /// <summary>
        /// Edit uses the overload that takes only the existing part, so the record is changed in
        /// place rather than copied.
        /// </summary>
        private async Task OnEditPart(ReportPart part)
        {
            // GetJobForPart has already reported any failure, so null here just means stop.
            Job j = await GetJobForPart();
            if (j != null)
                await Navigation.PushAsync(new PageReportPartEdit(_data, j, _rep, part));
        }

        private async Task OnClonePart(ReportPart part)
        {
            Job j = await GetJobForPart();
            if (j != null)
                await Navigation.PushAsync(new PageReportPartEdit(_data, j, _rep, true, part));
        }

        /// <summary>
        /// The job for editing or duplicating a record, or null once a failed request or a job no
        /// longer listed for the date has been reported.
        /// </summary>
        private async Task<Job> GetJobForPart()
        {
            Job j;
            try
            {
                j = await GetJob();
            }
            catch (Exception ex)
            {
                await HandleError(ex);
                return null;
            }
            if (j == null)
                await DisplayAlert("Auftrag nicht verfügbar", "Dieser Auftrag ist aktuell nicht verfügbar", "OK");
            return j;
        }

        private async Task<Report> GetReport()
        {
            // The report is requested with the job id, date and shift given to the constructor.
            // Changing any of them means building a new page.
            RequestReport request = new RequestReport(_job.jobid, _date, _shift);
            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                // The response body is re-serialised to a string and deserialised into Report; any
                // status other than "200" is turned into a PriteZoAPIException below.
                Report rep = (Report)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(Report));
                return rep;
            }

            throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
        }

        private async Task<Job> GetJob()
        {
            // The job list is narrowed to the page's date and this job's id. Only the first entry
            // is used, and an empty list gives null.
            var request = new RequestGetJobList(_date, false, false, true, false, _job.jobid);
            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                JobList jl = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
                if (jl.Jobs.Count == 0)
                    return null;
                return jl.Jobs[0];
            }

            throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
        }

        private void OnGridLongPressed(object sender, GridLongPressedEventArgs e)
        {
            // RowData is null off data rows, and _selectedPart then becomes null. The popup still
            // opens, so "Neue Erfassung" can be reached with any long press, but edit, duplicate
            // and delete do nothing.
            _selectedPart = (ReportPart)e.RowData;
            #pragma warning disable CS0618 // Typ oder Element ist veraltet
            contextMenu.Show(false);
            #pragma warning restore CS0618 // Typ oder Element ist veraltet
        }
    }
}
