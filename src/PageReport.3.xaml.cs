using System;
using System.Collections.Generic;
using System.Linq;
using CYDARA.Pages._30_JobsAndReports;
using LanguageResource;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;


using Xamarin.Forms;


namespace CYDARA
{
    /// <summary>
    /// Report page.
    /// Main page. Contains all user actions.
    /// </summary>
    public partial class PageReport : PageBase
    {
        /// <summary>
        /// Page constructor
        /// </summary>
        public PageReport()
        {
            try
            {
                InitializeComponent();

                ControlSettings.Style(this, "Report");

                // An empty job number means no job is open: the part grid is removed from the page
                // and no data source or selection command is attached, so the handlers below only
                // run when a job exists.
                if (AppMain.API.Job.Number == "")
                {
                    ((StackLayout)Content).Children.Remove(MainGrid);
                    return;
                }

                ControlSettings.GridStyle(GridParts, new DataSourceParts(AppMain.API.Job.Cards));
                GridParts.SelectionChangedCommand = new Command<object>(OnGridParts);
                GridParts.SelectionChangedCommandParameter = GridParts;

                // An open job with no cards keeps the empty grid and shows this label instead.
                LabelNoParts.IsVisible = AppMain.API.Job.Cards.Count == 0;
            }
            catch (Exception ex)
            {
                // The job and part numbers are logged with the exception to identify where
                // recording failed.
                Error.UnexpectedError("PageReport.PageReport", ex, AppMain.API.Job.Number, AppMain.API.Job.Part.Number);
            }
        }


        /// <summary>
        /// Header template of the part column.
        /// </summary>
        private static DataTemplate CreatePartHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(8, 10, 0, 0),
                Text = " Werkteil",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }


        /// <summary>
        /// Cell template of the part column: status colour, shift and both part numbers.
        /// </summary>
        private static DataTemplate CreatePartCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Horizontal
                };

                var boxStatus = new BoxView
                {
                    Margin = new Thickness(5, 6, 0, 6),
                    WidthRequest = 10,
                    HeightRequest = 20
                };
                // Bindings use the data source's property names as strings, so renaming a property
                // there silently leaves the cell empty.
                boxStatus.SetBinding(VisualElement.BackgroundColorProperty, "partstatuscolor");
                layoutPart.Children.Add(boxStatus);

                var labelShift = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 0, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelShift.SetBinding(Label.TextProperty, "ShiftNameShort");
                layoutPart.Children.Add(labelShift);

                var layoutNumbers = new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 0)
                };

                var labelNumber1 = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 10, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelNumber1.SetBinding(Label.TextProperty, "partnumber1");
                layoutNumbers.Children.Add(labelNumber1);

                var labelNumber2 = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(2, -5, 10, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelNumber2.SetBinding(Label.TextProperty, "partnumber2");
                layoutNumbers.Children.Add(labelNumber2);

                layoutPart.Children.Add(layoutNumbers);
                return layoutPart;
            });
        }


        /// <summary>
        /// Header template of the serial number column.
        /// </summary>
        private static DataTemplate CreateSerialHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = "HU-Nr./Serien-Nr.",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }


        private void OnGridParts(object obj)
        {
            try
            {
                // SelectedIndex is used as a position in Job.Cards, so the grid's row order must
                // match the order of Cards as passed to DataSourceParts; sorting or filtering the
                // grid would select the wrong part.
                AppMain.API.Job.Part.Number = AppMain.API.Job.Cards[GridParts.SelectedIndex].Part.Number;

                // Processes are reloaded for the newly chosen part number before they are checked;
                // the number must be set first or the previous part's processes would be read.
                AppMain.API.Job.Part.RefreshProcesses("OnGridParts");

                if (AppMain.API.Job.Part.Processes.Count == 0)
                {
                    Error.Alert(CYDARA_LanguageResource.OVERALL_ProcessesMissing);
                    return;
                }

                API_DCM.Process process;
                // Processes without steps or without a machine cannot be recorded and are skipped;
                // only the first usable process leads to the input page, and the loop returns
                // there.
                for (int i = 0; i < AppMain.API.Job.Part.Processes.Count; i++)
                {
                    process = AppMain.API.Job.Part.Processes[i];
                    if (process.Steps.Count == 0 || process.Machine == null)
                        continue;

                    Navigation.PushAsync(new PageInputAlways());
                    return;
                }

                // Reached only when processes exist but none has both steps and a machine.
                Error.Alert(CYDARA_LanguageResource.OVERALL_NoParts);
            }
            catch (Exception ex)
            {
                Error.UnexpectedError("PageReport.OnGridParts", ex, AppMain.API.Job.Number, AppMain.API.Job.Part.Number);
            }
        }


        private void OnChecklist(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new PageInputCheckList());
            }
            catch (Exception ex)
            {
                Error.UnexpectedError("PageReport.OnChecklist", ex, AppMain.API.Job.Number, AppMain.API.Job.Part.Number);
            }
        }


        private void OnInsert(object sender, EventArgs e)
        {
            try
            {
                var processes = AppMain.API.GetAllEditDCMProcesses(false).Where(p => p.Part.Number == AppMain.API.Job.Part.Number).ToList();
                // Nothing happens unless the option allows editing processes without a report and
                // at least one editable process belongs to the current part.
                if (AppMain.API.OverallOptions.Is(Overall_Options.Option.AllowEditingProcessesWithoutReport) == false || processes.Count == 0)
                    return;

                // Only the first matching process is opened; when there are several, the page
                // shows a warning instead of offering a choice.
                var let = new PageEditTime(processes[0]);
                let.ShowOnlyNewStep();
                if (processes.Count > 1)
                    let.ShowLabelWarning();

                Navigation.PushAsync(let);
            }
            catch (Exception ex)
            {
                Error.UnexpectedError("PageReport.OnInsert", ex, AppMain.API.Job.Number, AppMain.API.Job.Part.Number);
            }
        }
    }
}
