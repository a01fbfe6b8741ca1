/*
 * Builds the whole page in code: a date bar with previous and next buttons and a dialog date
 * picker, presence and work rows with start, stop and insert buttons, a toggle between two entry
 * views, and a data grid of entries for the day. InitializeComponent creates each control and
 * wires its events to handlers in the rest of the partial class. The grid's template columns get
 * their views from small loader classes that call the static template factories. Init then shows
 * or hides the presence row by network state.
 */
namespace CYDARA
{
    using System;
    using PCLStorage;
    using Syncfusion.SfDataGrid.XForms;
    using Syncfusion.XForms.Buttons;
    using Syncfusion.XForms.Pickers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.PancakeView;
    using Xamarin.Forms.Xaml;

    public partial class PageDispoTime : PageBase
    {
        /// <summary>
        /// The fields keep the controls built in InitializeComponent, so other members can change
        /// their text, visibility or content later.
        /// </summary>
        private Grid MainGrid, GridControlJobsPresence, GridControlJobsWork, GridLoading;
        private SfDatePicker txtReportDate;
        private SfButton ButtonToday, cmdPreviousDay, btnDate, cmdNextDay, ButtonPresenceStart, ButtonPresenceStop, ButtonPresenceInsertWizardWorktime, ButtonPresenceInsert,
            ButtonStart, ButtonStop, ButtonInsertWizardWorktime, ButtonInsert, ButtonViewJobsWork, ButtonViewJobsPresence;
        private PancakeView GridLayoutSchedule;
        private StackLayout TitleScheduleLayout, ViewSelector, TitleActivitiesLayout;
        private Label lblTitleSchedule, LabelPresenceInfo, LabelWorkInfo, lblTitleActivities, LabelNoDispoTime;
        private BoxView Line1;
        private SfDataGrid GridDispoTime;

        /// <summary>
        /// MainGrid has four rows (auto, auto, star, zero) and three columns in a 1:3:1 ratio. The
        /// schedule panel sits in row 0, the view selector in row 1, and the entries panel fills
        /// row 2. Grid children stack in insertion order, so the date picker added first lies
        /// beneath everything and the loading overlay added last covers it all. The overlay's -15
        /// margin cancels MainGrid's padding of 15. Grid rows are grouped by staffname and sorted
        /// by employee_begin ascending.
        /// </summary>
        private void InitializeComponent()
        {
            var accentColor = Color.FromHex("#F7AE40");
            var barColor = Color.FromHex("#F9F9F9");
            var titleBarColor = Color.FromHex("#E6E6E6");

            this.Title = "";
            NavigationPage.SetHasNavigationBar(this, true);
            this.Padding = new Thickness(0);

            this.MainGrid = new Grid
            {
                Padding = new Thickness(15, 15, 15, 15),
            };
            this.MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this.MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this.MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            this.MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            this.MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            this.MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Date picker dialog with a footer button to jump to today
            this.txtReportDate = new SfDatePicker
            {
                Format = DateFormat.dd_MM_yyyy,
                PickerMode = PickerMode.Dialog,
                HeaderBackgroundColor = accentColor,
                HeaderText = "Datumsauswahl",
                ShowHeader = false,
                SelectionBackgroundColor = accentColor,
                HeaderFontAttribute = FontAttributes.Bold,
                DayHeaderText = "Tag",
                MonthHeaderText = "Monat",
                YearHeaderText = "Jahr",
                BackgroundColor = Color.White,
                BorderColor = Color.FromHex("#999999"),
                ColumnHeaderFontAttribute = FontAttributes.Bold,
                ShowFooter = true,
                FooterHeight = 50,
            };
            Grid.SetRow(this.txtReportDate, 0);
            Grid.SetRowSpan(this.txtReportDate, 4);
            Grid.SetColumnSpan(this.txtReportDate, 3);
            this.txtReportDate.DateSelected += this.DateChanged;
            this.txtReportDate.SetValue(FlyoutItem.IsVisibleProperty, true);

            var footerLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 7),
            };

            this.ButtonToday = new SfButton
            {
                HeightRequest = 40,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                Text = "Zu Heute gehen",
            };
            this.ButtonToday.Clicked += this.OnGotoToday;
            footerLayout.Children.Add(this.ButtonToday);

            this.txtReportDate.FooterView = footerLayout;
            this.MainGrid.Children.Add(this.txtReportDate);

            // Schedule panel
            this.GridLayoutSchedule = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                CornerRadius = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10f, Offset = new Point(0, 0) },
            };
            Grid.SetRow(this.GridLayoutSchedule, 0);
            Grid.SetColumnSpan(this.GridLayoutSchedule, 3);

            var scheduleLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
            };

            this.TitleScheduleLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = titleBarColor,
                Margin = new Thickness(0, 1, 0, 0),
                Padding = new Thickness(0, 0, 0, 7),
                HeightRequest = 25,
            };

            this.lblTitleSchedule = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(10, 5, 0, 0),
                Text = "DispoTime Leistungserfassung",
            };
            this.TitleScheduleLayout.Children.Add(this.lblTitleSchedule);
            scheduleLayout.Children.Add(this.TitleScheduleLayout);

            // Day navigation
            var dateNavigationLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = barColor,
            };
            Grid.SetRow(dateNavigationLayout, 0);

            var leftSpacer = new Label
            {
                BackgroundColor = barColor,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "",
                IsEnabled = false,
            };
            dateNavigationLayout.Children.Add(leftSpacer);

            this.cmdPreviousDay = new SfButton
            {
                BackgroundColor = barColor,
                BorderColor = barColor,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0),
                HeightRequest = 45,
                WidthRequest = 30,
                Text = "<",
            };
            this.cmdPreviousDay.Clicked += this.OnGotoPreviousDay;
            dateNavigationLayout.Children.Add(this.cmdPreviousDay);

            this.btnDate = new SfButton
            {
                BackgroundColor = barColor,
                BorderColor = barColor,
                FontSize = 18,
                WidthRequest = 240,
                HeightRequest = 30,
                BorderWidth = 0,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "",
            };
            this.btnDate.Clicked += this.OnOpenDatePicker;
            dateNavigationLayout.Children.Add(this.btnDate);

            this.cmdNextDay = new SfButton
            {
                BackgroundColor = barColor,
                BorderColor = barColor,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0),
                HeightRequest = 45,
                WidthRequest = 30,
                Text = ">",
            };
            this.cmdNextDay.Clicked += this.OnGotoNextDay;
            dateNavigationLayout.Children.Add(this.cmdNextDay);

            var rightSpacer = new Label
            {
                BackgroundColor = barColor,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "",
                IsEnabled = false,
            };
            dateNavigationLayout.Children.Add(rightSpacer);
            scheduleLayout.Children.Add(dateNavigationLayout);

            scheduleLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#CCCCCC"), Margin = new Thickness(0, 0, 0, 0) });
            scheduleLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#EEEEEE"), Margin = new Thickness(0, 0, 0, 0) });
            scheduleLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#FAFAFA"), Margin = new Thickness(0, 0, 0, 0) });

            // Presence controls
            this.GridControlJobsPresence = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(5, 0, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 0,
                BackgroundColor = Color.FromHex("#FFFFFF"),
            };
            this.GridControlJobsPresence.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            this.GridControlJobsPresence.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.GridControlJobsPresence.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var presenceInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 6, 0, 0),
                Spacing = 2,
            };
            Grid.SetRow(presenceInfoLayout, 0);
            Grid.SetColumn(presenceInfoLayout, 0);

            presenceInfoLayout.Children.Add(new Label
            {
                FontSize = 13,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "Anwesenheitszeit",
            });

            this.LabelPresenceInfo = new Label
            {
                FontSize = 13,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "wird geladen...",
            };
            presenceInfoLayout.Children.Add(this.LabelPresenceInfo);
            this.GridControlJobsPresence.Children.Add(presenceInfoLayout);

            var presenceButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 7, 7, 7),
            };
            Grid.SetRow(presenceButtonsLayout, 0);
            Grid.SetColumn(presenceButtonsLayout, 1);

            this.ButtonPresenceStart = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = Color.FromHex("#77CC77"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Text = "Start",
                FontSize = 14,
            };
            this.ButtonPresenceStart.Clicked += this.OnPresenceStart;
            presenceButtonsLayout.Children.Add(this.ButtonPresenceStart);

            this.ButtonPresenceStop = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = Color.FromHex("#CC7777"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Text = "Stop",
                FontSize = 14,
            };
            this.ButtonPresenceStop.Clicked += this.OnPresenceStop;
            presenceButtonsLayout.Children.Add(this.ButtonPresenceStop);

            this.ButtonPresenceInsertWizardWorktime = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                Text = "+A",
            };
            this.ButtonPresenceInsertWizardWorktime.Clicked += this.OnPresenceInsertWizardWorktime;
            presenceButtonsLayout.Children.Add(this.ButtonPresenceInsertWizardWorktime);

            this.ButtonPresenceInsert = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 20,
                Text = "+",
            };
            this.ButtonPresenceInsert.Clicked += this.OnPresenceInsert;
            presenceButtonsLayout.Children.Add(this.ButtonPresenceInsert);

            this.GridControlJobsPresence.Children.Add(presenceButtonsLayout);
            scheduleLayout.Children.Add(this.GridControlJobsPresence);

            this.Line1 = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 0, 0, 0),
            };
            scheduleLayout.Children.Add(this.Line1);

            // Job controls
            this.GridControlJobsWork = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = new Thickness(5, 0, 0, 0),
                BackgroundColor = Color.FromHex("#FFFFFF"),
            };
            this.GridControlJobsWork.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            this.GridControlJobsWork.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.GridControlJobsWork.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var workInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 6, 0, 0),
                Spacing = 2,
            };
            Grid.SetRow(workInfoLayout, 0);
            Grid.SetColumn(workInfoLayout, 0);

            workInfoLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                FontSize = 13,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "Auftragszeit",
            });

            this.LabelWorkInfo = new Label
            {
                Margin = new Thickness(0),
                FontSize = 13,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "wird geladen...",
            };
            workInfoLayout.Children.Add(this.LabelWorkInfo);
            this.GridControlJobsWork.Children.Add(workInfoLayout);

            var workButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 7, 7, 7),
            };
            Grid.SetRow(workButtonsLayout, 0);
            Grid.SetColumn(workButtonsLayout, 1);

            this.ButtonStart = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = Color.FromHex("#77CC77"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Text = "Start",
                FontSize = 14,
            };
            this.ButtonStart.Clicked += this.OnStart;
            workButtonsLayout.Children.Add(this.ButtonStart);

            this.ButtonStop = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = Color.FromHex("#CC7777"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Text = "Stop",
                FontSize = 14,
            };
            this.ButtonStop.Clicked += this.OnStop;
            workButtonsLayout.Children.Add(this.ButtonStop);

            this.ButtonInsertWizardWorktime = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                Text = "+A",
            };
            this.ButtonInsertWizardWorktime.Clicked += this.OnInsertWizardWorktime;
            workButtonsLayout.Children.Add(this.ButtonInsertWizardWorktime);

            this.ButtonInsert = new SfButton
            {
                IsVisible = false,
                WidthRequest = 75,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 20,
                Text = "+",
            };
            this.ButtonInsert.Clicked += this.OnInsert;
            workButtonsLayout.Children.Add(this.ButtonInsert);

            this.GridControlJobsWork.Children.Add(workButtonsLayout);
            scheduleLayout.Children.Add(this.GridControlJobsWork);

            this.GridLayoutSchedule.Content = scheduleLayout;
            this.MainGrid.Children.Add(this.GridLayoutSchedule);

            // View selector between job and presence entries
            this.ViewSelector = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0),
            };
            Grid.SetRow(this.ViewSelector, 1);
            Grid.SetColumnSpan(this.ViewSelector, 3);

            this.ButtonViewJobsWork = new SfButton
            {
                WidthRequest = 160,
                HeightRequest = 40,
                BackgroundColor = accentColor,
                TextColor = Color.White,
                CornerRadius = new Thickness(3),
                FontSize = 14,
                Text = "Auftragsleistungen",
            };
            this.ButtonViewJobsWork.Clicked += this.OnViewJobsWork;
            this.ViewSelector.Children.Add(this.ButtonViewJobsWork);

            this.ButtonViewJobsPresence = new SfButton
            {
                WidthRequest = 160,
                HeightRequest = 40,
                BackgroundColor = Color.FromHex("#DDDDDD"),
                TextColor = Color.White,
                CornerRadius = new Thickness(3),
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 14,
                Text = "Anwesenheit",
            };
            this.ButtonViewJobsPresence.Clicked += this.OnViewJobsPresence;
            this.ViewSelector.Children.Add(this.ButtonViewJobsPresence);

            this.MainGrid.Children.Add(this.ViewSelector);

            // Recorded entries panel
            var activitiesView = new PancakeView
            {
                Margin = new Thickness(0, -10, 0, 15),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                CornerRadius = 3,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10f, Offset = new Point(0, 0) },
            };
            Grid.SetRow(activitiesView, 2);
            Grid.SetColumnSpan(activitiesView, 3);

            var activitiesLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            this.TitleActivitiesLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = titleBarColor,
                Margin = new Thickness(0, 0, 0, -1),
                Padding = new Thickness(0, 0, 0, 7),
                HeightRequest = 25,
            };

            this.lblTitleActivities = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(10, 5, 0, 0),
                Text = "Erfasste Leistungen",
            };
            this.TitleActivitiesLayout.Children.Add(this.lblTitleActivities);
            activitiesLayout.Children.Add(this.TitleActivitiesLayout);

            this.LabelNoDispoTime = new Label
            {
                Margin = new Thickness(10, 10, 10, 10),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Für diesen Tag ist keine Leistungserfassung vorhanden",
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14,
                TextColor = Color.FromHex("#999999"),
                BackgroundColor = Color.Transparent,
                IsVisible = false,
            };
            activitiesLayout.Children.Add(this.LabelNoDispoTime);

            this.GridDispoTime = new SfDataGrid
            {
                HeaderRowHeight = 35,
                Margin = new Thickness(0, -11, 0, 0),
                ShowColumnWhenGrouped = false,
                ColumnSizer = ColumnSizer.Star,
                AutoGenerateColumns = false,
                SelectionUnit = SelectionUnit.Row,
                AllowEditing = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None,
                HorizontalScrollBarVisibility = false,
            };
            this.GridDispoTime.GridTapped += this.OnGridTapped;
            this.GridDispoTime.GridLongPressed += this.OnGridLongPressed;
            this.GridDispoTime.Padding = Device.RuntimePlatform == Device.Android ? new Thickness(0, -8, 0, 0) : new Thickness(0, 0, 0, 0);

            this.GridDispoTime.GroupColumnDescriptions.Add(new GroupColumnDescription { ColumnName = "staffname" });
            this.GridDispoTime.SortColumnDescriptions.Add(new SortColumnDescription
            {
                ColumnName = "employee_begin",
                SortDirection = Syncfusion.Data.ListSortDirection.Ascending,
            });

            this.GridDispoTime.Columns.Add(new GridTextColumn
            {
                IsHidden = true,
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "MA",
                TextAlignment = TextAlignment.Start,
                HeaderTextAlignment = TextAlignment.Start,
                MappingName = "staffname",
                Width = 100,
            });

            this.GridDispoTime.Columns.Add(new GridTextColumn
            {
                IsHidden = true,
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "StaffID",
                TextAlignment = TextAlignment.Start,
                HeaderTextAlignment = TextAlignment.Start,
                MappingName = "staffid",
                Width = 50,
            });

            this.GridDispoTime.Columns.Add(new GridTextColumn
            {
                IsHidden = true,
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "P?",
                TextAlignment = TextAlignment.Start,
                HeaderTextAlignment = TextAlignment.Start,
                MappingName = "ispresence",
                Width = 50,
            });

            var readableValueColumn = new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "ReadableValue",
                ColumnSizer = ColumnSizer.Star,
                MinimumWidth = 150,
                MaximumWidth = 300,
            };

            var readableValueHeaderLoader = new ReadableValueHeaderLoader { root = this };
            var readableValueHeaderTemplate = new DataTemplate(readableValueHeaderLoader.LoadDataTemplate);
            readableValueHeaderLoader.parentValues = new object[] { readableValueHeaderTemplate, readableValueColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            readableValueColumn.HeaderTemplate = readableValueHeaderTemplate;

            var readableValueCellLoader = new ReadableValueCellLoader { root = this };
            var readableValueCellTemplate = new DataTemplate(readableValueCellLoader.LoadDataTemplate);
            readableValueCellLoader.parentValues = new object[] { readableValueCellTemplate, readableValueColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            readableValueColumn.CellTemplate = readableValueCellTemplate;

            this.GridDispoTime.Columns.Add(readableValueColumn);

            var clientColumn = new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "ClientAndLocationNameLine",
                ColumnSizer = ColumnSizer.Star,
                MaximumWidth = 500,
            };

            var clientHeaderLoader = new ClientHeaderLoader { root = this };
            var clientHeaderTemplate = new DataTemplate(clientHeaderLoader.LoadDataTemplate);
            clientHeaderLoader.parentValues = new object[] { clientHeaderTemplate, clientColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            clientColumn.HeaderTemplate = clientHeaderTemplate;

            var clientCellLoader = new ClientCellLoader { root = this };
            var clientCellTemplate = new DataTemplate(clientCellLoader.LoadDataTemplate);
            clientCellLoader.parentValues = new object[] { clientCellTemplate, clientColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            clientColumn.CellTemplate = clientCellTemplate;

            this.GridDispoTime.Columns.Add(clientColumn);

            this.GridDispoTime.Columns.Add(new GridTextColumn
            {
                IsHidden = true,
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "Tätigkeit",
                TextAlignment = TextAlignment.Start,
                HeaderTextAlignment = TextAlignment.Start,
                MappingName = "persongroupname",
                LineBreakMode = LineBreakMode.TailTruncation,
            });

            this.GridDispoTime.Columns.Add(new GridTextColumn
            {
                IsHidden = true,
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "Beschreibung",
                TextAlignment = TextAlignment.Start,
                HeaderTextAlignment = TextAlignment.Start,
                MappingName = "description",
                LineBreakMode = LineBreakMode.TailTruncation,
            });

            var itemColumn = new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "persongroupccmitemname",
                ColumnSizer = ColumnSizer.Star,
            };

            var itemHeaderLoader = new ItemHeaderLoader { root = this };
            var itemHeaderTemplate = new DataTemplate(itemHeaderLoader.LoadDataTemplate);
            itemHeaderLoader.parentValues = new object[] { itemHeaderTemplate, itemColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            itemColumn.HeaderTemplate = itemHeaderTemplate;

            var itemCellLoader = new ItemCellLoader { root = this };
            var itemCellTemplate = new DataTemplate(itemCellLoader.LoadDataTemplate);
            itemCellLoader.parentValues = new object[] { itemCellTemplate, itemColumn, this.GridDispoTime, activitiesLayout, activitiesView, this.MainGrid, this };
            itemColumn.CellTemplate = itemCellTemplate;

            this.GridDispoTime.Columns.Add(itemColumn);

            activitiesLayout.Children.Add(this.GridDispoTime);
            activitiesView.Content = activitiesLayout;
            this.MainGrid.Children.Add(activitiesView);

            // Loading overlay
            this.GridLoading = new Grid
            {
                Margin = new Thickness(-15),
                BackgroundColor = new Color(1, 1, 1, 0.8),
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(this.GridLoading, 0);
            Grid.SetColumn(this.GridLoading, 0);
            Grid.SetColumnSpan(this.GridLoading, 3);
            Grid.SetRowSpan(this.GridLoading, 4);
            this.GridLoading.Children.Add(new CYDARA.Controls.BusyControl());
            this.MainGrid.Children.Add(this.GridLoading);

            this.Content = this.MainGrid;
        }

        #region Templates

        private static DataTemplate CreatePerformanceDataHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(10, 10, 0, 0),
                Text = "Leistungsdaten",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        private static DataTemplate CreateDispoTimeCellTemplate()
        {
            // Each cell shows the StatusIcon image beside two stacked labels. The -5 top margin on
            // the second label pulls the ReadableValue line up under the type and shift line.
            return new DataTemplate(() =>
            {
                StackLayout layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Image image = new Image
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 22
                };
                Grid.SetColumn(image, 0);
                image.SetBinding(Image.SourceProperty, "StatusIcon");
                layout.Children.Add(image);

                StackLayout textLayout = new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 0)
                };

                Label labelType = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 10, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelType.SetBinding(Label.TextProperty, "DetailTypeAndShiftDisplay");
                textLayout.Children.Add(labelType);

                Label labelValue = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(2, -5, 10, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelValue.SetBinding(Label.TextProperty, "ReadableValue");
                textLayout.Children.Add(labelValue);

                layout.Children.Add(textLayout);
                return layout;
            });
        }

        /// <summary>
        /// The default text labels the client column; the item column passes its own header text.
        /// </summary>
        private static DataTemplate CreateCustomerJobHeaderTemplate(string text = "Kunde / Auftrag")
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(6, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        // One bound line of text, for the client and the item columns.
        private static DataTemplate CreateTextCellTemplate(string path)
        {
            return new DataTemplate(() =>
            {
                Label label = new Label
                {
                    Margin = new Thickness(6, 7, 10, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                // The label shows whichever row property path names. ItemCellLoader passes
                // PersonGroupCCMItemNameDisplay, not its column's MappingName, so the cell text
                // comes from that property.
                label.SetBinding(Label.TextProperty, path);
                return label;
            });
        }
        #endregion

        // Loaders of the grid columns' templates in InitializeComponent
        private class ReadableValueHeaderLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreatePerformanceDataHeaderTemplate().CreateContent(); }
        /// <summary>
        /// Each LoadDataTemplate call builds a fresh template from its factory and returns that
        /// template's content. This gives every header or cell the grid requests its own view
        /// instance.
        /// </summary>
        private class ReadableValueCellLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreateDispoTimeCellTemplate().CreateContent(); }
        private class ClientHeaderLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreateCustomerJobHeaderTemplate().CreateContent(); }
        private class ClientCellLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreateTextCellTemplate("ClientAndLocationNameLine").CreateContent(); }
        private class ItemHeaderLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreateCustomerJobHeaderTemplate("Tätigkeit").CreateContent(); }
        private class ItemCellLoader { public PageDispoTime root; public object[] parentValues; public object LoadDataTemplate() => CreateTextCellTemplate("PersonGroupCCMItemNameDisplay").CreateContent(); }

        /// <summary>
        /// Presence controls show only when NetworkAccess is Internet; ConstrainedInternet, Local,
        /// None or Unknown hide them. The check runs once per call, so visibility does not follow
        /// later network changes.
        /// </summary>
        private void Init()
        {
            var current = Connectivity.NetworkAccess;

            if (current == NetworkAccess.Internet)
            {
                // Connection to internet is available
                this.GridControlJobsPresence.IsVisible = true;
            }
            else
            {
                this.GridControlJobsPresence.IsVisible = false;
            }
        }

        /// <summary>
        /// Forwards to the base page with no extra work.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
