/*
 * Builds the dashboard page in code: a scroll view holds a two-column grid whose rows carry, top
 * to bottom, the DispoTime card with presence-time and job-time controls, the card for today's
 * schedule, and the activities card. The last row takes the remaining height. Both data grids get
 * fixed columns bound to named item properties, and their header and cell views come from the
 * loader classes below. Taps on the grids and clicks on the buttons are routed to handler methods
 * on the page.
 */
using System.Collections.Generic;

namespace CYDARA {
    public partial class PageDashboard : PageBase {
        /// <summary>
        /// InitializeComponent assigns each of these fields, so they stay null until it has run.
        /// </summary>
        private global::Xamarin.Forms.Grid GridMain, GridControlJobsPresence, GridControlJobsWork, GridLoading;
        private global::Xamarin.Forms.PancakeView.PancakeView GridLayoutSchedule, GridLayoutDispoTime, GridLayoutActivities;
        private global::Xamarin.Forms.StackLayout TitleScheduleLayout, LayoutTitleDispoTime, LayoutInfoDispoTime, TitleActivitiesLayout;
        private global::Xamarin.Forms.Label lblTitleSchedule, lblSearchSchedule, lblNotSchedule, LabelTitleDispoTime, LabelInfoDispoTime, LabelPresenceInfo, LabelWorkInfo, lblTitleActivities, lblNoActivities;
        private global::Syncfusion.SfDataGrid.XForms.SfDataGrid GridSchedule, GridActivities;
        /// <summary>
        /// All eight buttons start hidden, so each appears only once IsVisible is set to true.
        /// </summary>
        private global::Syncfusion.XForms.Buttons.SfButton ButtonPresenceStart, ButtonPresenceStop, ButtonPresenceInsertWizardWorktime, ButtonPresenceInsert, ButtonStart, ButtonStop, ButtonInsertWizardWorktime, ButtonInsert;
        private global::Xamarin.Forms.BoxView Line1;

        /// <summary>
        /// The DispoTime card, the schedule card, the activities card and the loading overlay are
        /// added in that order. Because the overlay comes last, it draws on top of the cards it
        /// spans. Its -15 margin cancels the main grid's padding of 15, so the overlay reaches the
        /// page edges.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.RowDefinition row0 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.RowDefinition row1 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.RowDefinition row2 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.RowDefinition row3 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.ColumnDefinition column0 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.ColumnDefinition column1 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.PancakeView.BorderMarkupExtension borderMarkupExtension0 = new global::Xamarin.Forms.PancakeView.BorderMarkupExtension();
            global::Xamarin.Forms.PancakeView.ShadowMarkupExtension shadowMarkupExtension0 = new global::Xamarin.Forms.PancakeView.ShadowMarkupExtension();
            global::Xamarin.Forms.Label label0 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout0 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label label1 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label label2 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.On on0 = new global::Xamarin.Forms.On();
            global::Xamarin.Forms.On on1 = new global::Xamarin.Forms.On();
            global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.Thickness> onPlatform0 = new global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.Thickness>();
            global::Syncfusion.SfDataGrid.XForms.GridTextColumn gridTextColumn0 = new global::Syncfusion.SfDataGrid.XForms.GridTextColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate0 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate1 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn0 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate2 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate3 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn1 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Syncfusion.SfDataGrid.XForms.GridTextColumn gridTextColumn1 = new global::Syncfusion.SfDataGrid.XForms.GridTextColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate4 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate5 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn2 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate6 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate7 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn3 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Syncfusion.SfDataGrid.XForms.SfDataGrid gridSchedule = new global::Syncfusion.SfDataGrid.XForms.SfDataGrid();
            global::Xamarin.Forms.StackLayout stackLayout1 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.PancakeView.PancakeView gridLayoutSchedule = new global::Xamarin.Forms.PancakeView.PancakeView();
            global::Xamarin.Forms.PancakeView.BorderMarkupExtension borderMarkupExtension1 = new global::Xamarin.Forms.PancakeView.BorderMarkupExtension();
            global::Xamarin.Forms.PancakeView.ShadowMarkupExtension shadowMarkupExtension1 = new global::Xamarin.Forms.PancakeView.ShadowMarkupExtension();
            global::Xamarin.Forms.Label label3 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout2 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label label4 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout3 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.BoxView boxView0 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.BoxView boxView1 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.BoxView boxView2 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.RowDefinition row4 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.ColumnDefinition column2 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.ColumnDefinition column3 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.Label label5 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label label6 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout4 = new global::Xamarin.Forms.StackLayout();
            global::Syncfusion.XForms.Buttons.SfButton buttonPresenceStart = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonPresenceStop = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonPresenceInsertWizardWorktime = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonPresenceInsert = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Xamarin.Forms.StackLayout stackLayout5 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Grid gridControlJobsPresence = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.BoxView boxView3 = new global::Xamarin.Forms.BoxView();
            global::Xamarin.Forms.RowDefinition row5 = new global::Xamarin.Forms.RowDefinition();
            global::Xamarin.Forms.ColumnDefinition column4 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.ColumnDefinition column5 = new global::Xamarin.Forms.ColumnDefinition();
            global::Xamarin.Forms.Label label7 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label label8 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout6 = new global::Xamarin.Forms.StackLayout();
            global::Syncfusion.XForms.Buttons.SfButton buttonStart = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonStop = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonInsertWizardWorktime = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Syncfusion.XForms.Buttons.SfButton buttonInsert = new global::Syncfusion.XForms.Buttons.SfButton();
            global::Xamarin.Forms.StackLayout stackLayout7 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Grid gridControlJobsWork = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.StackLayout stackLayout8 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.PancakeView.PancakeView gridLayoutDispoTime = new global::Xamarin.Forms.PancakeView.PancakeView();
            global::Xamarin.Forms.PancakeView.BorderMarkupExtension borderMarkupExtension2 = new global::Xamarin.Forms.PancakeView.BorderMarkupExtension();
            global::Xamarin.Forms.PancakeView.ShadowMarkupExtension shadowMarkupExtension2 = new global::Xamarin.Forms.PancakeView.ShadowMarkupExtension();
            global::Xamarin.Forms.Label label9 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout stackLayout9 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label label10 = new global::Xamarin.Forms.Label();
            global::Syncfusion.SfDataGrid.XForms.GridTextColumn gridTextColumn2 = new global::Syncfusion.SfDataGrid.XForms.GridTextColumn();
            global::Syncfusion.SfDataGrid.XForms.GridTextColumn gridTextColumn3 = new global::Syncfusion.SfDataGrid.XForms.GridTextColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate8 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate9 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn4 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Xamarin.Forms.DataTemplate dataTemplate10 = new global::Xamarin.Forms.DataTemplate();
            global::Xamarin.Forms.DataTemplate dataTemplate11 = new global::Xamarin.Forms.DataTemplate();
            global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn gridTemplateColumn5 = new global::Syncfusion.SfDataGrid.XForms.GridTemplateColumn();
            global::Syncfusion.SfDataGrid.XForms.SfDataGrid gridActivities = new global::Syncfusion.SfDataGrid.XForms.SfDataGrid();
            global::Xamarin.Forms.StackLayout stackLayout10 = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.PancakeView.PancakeView gridLayoutActivities = new global::Xamarin.Forms.PancakeView.PancakeView();
            CYDARA.Controls.BusyControl busyControl0 = new CYDARA.Controls.BusyControl();
            global::Xamarin.Forms.Grid gridLoading = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.Grid gridMain = new global::Xamarin.Forms.Grid();
            global::Xamarin.Forms.ScrollView scrollView0 = new global::Xamarin.Forms.ScrollView();
            PageDashboard page0 = this;

            this.GridMain = gridMain;
            this.GridLayoutSchedule = gridLayoutSchedule;
            this.TitleScheduleLayout = stackLayout0;
            this.lblTitleSchedule = label0;
            this.lblSearchSchedule = label1;
            this.lblNotSchedule = label2;
            this.GridSchedule = gridSchedule;
            this.GridLayoutDispoTime = gridLayoutDispoTime;
            this.LayoutTitleDispoTime = stackLayout2;
            this.LabelTitleDispoTime = label3;
            this.LayoutInfoDispoTime = stackLayout3;
            this.LabelInfoDispoTime = label4;
            this.GridControlJobsPresence = gridControlJobsPresence;
            this.LabelPresenceInfo = label6;
            this.ButtonPresenceStart = buttonPresenceStart;
            this.ButtonPresenceStop = buttonPresenceStop;
            this.ButtonPresenceInsertWizardWorktime = buttonPresenceInsertWizardWorktime;
            this.ButtonPresenceInsert = buttonPresenceInsert;
            this.Line1 = boxView3;
            this.GridControlJobsWork = gridControlJobsWork;
            this.LabelWorkInfo = label8;
            this.ButtonStart = buttonStart;
            this.ButtonStop = buttonStop;
            this.ButtonInsertWizardWorktime = buttonInsertWizardWorktime;
            this.ButtonInsert = buttonInsert;
            this.GridLayoutActivities = gridLayoutActivities;
            this.TitleActivitiesLayout = stackLayout9;
            this.lblTitleActivities = label9;
            this.lblNoActivities = label10;
            this.GridActivities = gridActivities;
            this.GridLoading = gridLoading;

            page0.SetValue(global::Xamarin.Forms.Page.TitleProperty, "Dashboard");
            page0.SetValue(global::Xamarin.Forms.NavigationPage.HasNavigationBarProperty, true);
            page0.SetValue(global::Xamarin.Forms.Page.PaddingProperty, new global::Xamarin.Forms.Thickness(0));
            gridMain.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(15));
            gridMain.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 10d);
            gridMain.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 10d);
            row0.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            gridMain.RowDefinitions.Add(row0);
            row1.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            gridMain.RowDefinitions.Add(row1);
            row2.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            gridMain.RowDefinitions.Add(row2);
            row3.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
            gridMain.RowDefinitions.Add(row3);
            gridMain.ColumnDefinitions.Add(column0);
            gridMain.ColumnDefinitions.Add(column1);

            gridLayoutSchedule.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 15));
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 2);
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("3"));
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            borderMarkupExtension0.SetValue(global::Xamarin.Forms.PancakeView.BorderMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.6666666865348816, 0.6666666865348816, 0.6666666865348816, 1));
            borderMarkupExtension0.Thickness = 1;
            global::Xamarin.Forms.PancakeView.Border border0 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.Border>)borderMarkupExtension0).ProvideValue(null);
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.BorderProperty, border0);
            shadowMarkupExtension0.SetValue(global::Xamarin.Forms.PancakeView.ShadowMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1));
            shadowMarkupExtension0.BlurRadius = 10F;
            shadowMarkupExtension0.Offset = ((global::Xamarin.Forms.Point)new global::Xamarin.Forms.PointTypeConverter().ConvertFromInvariantString("0,0"));
            global::Xamarin.Forms.PancakeView.DropShadow dropShadow0 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.DropShadow>)shadowMarkupExtension0).ProvideValue(null);
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.ShadowProperty, dropShadow0);
            stackLayout1.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout0.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout0.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9019607901573181, 0.9019607901573181, 0.9019607901573181, 1));
            stackLayout0.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 1, 0, 0));
            stackLayout0.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 7));
            stackLayout0.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 25d);
            label0.SetValue(global::Xamarin.Forms.Label.TextTypeProperty, global::Xamarin.Forms.TextType.Html);
            label0.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label0.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 16d);
            label0.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label0.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 5, 5, 0));
            label0.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            label0.SetValue(global::Xamarin.Forms.Label.TextProperty, "Heutige Einsätze");
            stackLayout0.Children.Add(label0);
            stackLayout1.Children.Add(stackLayout0);

            label1.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label1.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label1.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            label1.SetValue(global::Xamarin.Forms.Label.PaddingProperty, new global::Xamarin.Forms.Thickness(10));
            label1.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True"));
            label1.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.6000000238418579, 0.6000000238418579, 0.6000000238418579, 1));
            label1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            label1.SetValue(global::Xamarin.Forms.Label.TextTypeProperty, global::Xamarin.Forms.TextType.Html);
            label1.SetValue(global::Xamarin.Forms.Label.TextProperty, "Daten werden aktualisiert..");
            stackLayout1.Children.Add(label1);

            label2.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label2.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label2.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            label2.SetValue(global::Xamarin.Forms.Label.PaddingProperty, new global::Xamarin.Forms.Thickness(10));
            label2.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True"));
            label2.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.6000000238418579, 0.6000000238418579, 0.6000000238418579, 1));
            label2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            label2.SetValue(global::Xamarin.Forms.Label.TextTypeProperty, global::Xamarin.Forms.TextType.Html);
            label2.SetValue(global::Xamarin.Forms.Label.TextProperty, "Es sind heute keine Einsätze für Sie geplant.");
            stackLayout1.Children.Add(label2);

            gridSchedule.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, -2, 0, 0));
            gridSchedule.SetValue(global::Xamarin.Forms.VisualElement.MinimumHeightRequestProperty, 10d);
            gridSchedule.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.HeaderRowHeightProperty, 30d);
            gridSchedule.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True"));
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.Star);
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.AutoGenerateColumnsProperty, false);
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.SelectionUnitProperty, global::Syncfusion.SfDataGrid.XForms.SelectionUnit.Row);
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.AllowEditingProperty, false);
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.RowHeightProperty, 50d);
            gridSchedule.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.SelectionModeProperty, global::Syncfusion.SfDataGrid.XForms.SelectionMode.None);
            gridSchedule.GridTapped += this.OnGridScheduleTapped;
            on0.Platform = new List<string> { "Android" };
            on0.Value = ((global::Xamarin.Forms.Thickness)new global::Xamarin.Forms.ThicknessTypeConverter().ConvertFromInvariantString("0,-8,0,0"));
            onPlatform0.Platforms.Add(on0);
            on1.Platform = new List<string> { "iOS", "UWP" };
            on1.Value = ((global::Xamarin.Forms.Thickness)new global::Xamarin.Forms.ThicknessTypeConverter().ConvertFromInvariantString("0,0,0,0"));
            onPlatform0.Platforms.Add(on1);
            gridSchedule.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (global::Xamarin.Forms.Thickness)onPlatform0);
            gridTextColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.IsHiddenProperty, true);
            gridTextColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTextColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, "ID");
            gridTextColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "jobid");
            gridSchedule.Columns.Add(gridTextColumn0);

            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.IsHiddenProperty, false);
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, "");
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "datetimereadable");
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.WidthProperty, 100d);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate0).LoadTemplate = new ScheduleDateHeaderTemplate {
                parentValues = new object[] { dataTemplate0, gridTemplateColumn0, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn0.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate0);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate1).LoadTemplate = new ScheduleDateCellTemplate {
                parentValues = new object[] { dataTemplate1, gridTemplateColumn0, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn0.CellTemplate = dataTemplate1;
            gridSchedule.Columns.Add(gridTemplateColumn0);

            gridTemplateColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "jobnumber");
            gridTemplateColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.LastColumnFill);
            gridTemplateColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MaximumWidthProperty, 250d);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate2).LoadTemplate = new ScheduleJobNumberHeaderTemplate {
                parentValues = new object[] { dataTemplate2, gridTemplateColumn1, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate2);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate3).LoadTemplate = new ScheduleJobNumberCellTemplate {
                parentValues = new object[] { dataTemplate3, gridTemplateColumn1, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn1.CellTemplate = dataTemplate3;
            gridSchedule.Columns.Add(gridTemplateColumn1);

            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.IsHiddenProperty, true);
            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, "Leistung");
            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTextColumn1.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "CcmItemInfo");
            gridSchedule.Columns.Add(gridTextColumn1);

            gridTemplateColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "persongroupname");
            gridTemplateColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.LastColumnFill);
            gridTemplateColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MaximumWidthProperty, 400d);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate4).LoadTemplate = new ScheduleGroupHeaderTemplate {
                parentValues = new object[] { dataTemplate4, gridTemplateColumn2, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate4);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate5).LoadTemplate = new ScheduleGroupCellTemplate {
                parentValues = new object[] { dataTemplate5, gridTemplateColumn2, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn2.CellTemplate = dataTemplate5;
            gridSchedule.Columns.Add(gridTemplateColumn2);

            gridTemplateColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "appointmentinfo");
            gridTemplateColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.Auto);
            gridTemplateColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MinimumWidthProperty, 100d);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate6).LoadTemplate = new ScheduleAppointmentHeaderTemplate {
                parentValues = new object[] { dataTemplate6, gridTemplateColumn3, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate6);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate7).LoadTemplate = new ScheduleAppointmentCellTemplate {
                parentValues = new object[] { dataTemplate7, gridTemplateColumn3, gridSchedule, stackLayout1, gridLayoutSchedule, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn3.CellTemplate = dataTemplate7;
            gridSchedule.Columns.Add(gridTemplateColumn3);
            stackLayout1.Children.Add(gridSchedule);
            gridLayoutSchedule.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, stackLayout1);
            gridMain.Children.Add(gridLayoutSchedule);

            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 15));
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 2);
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("3"));
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            borderMarkupExtension1.SetValue(global::Xamarin.Forms.PancakeView.BorderMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.6666666865348816, 0.6666666865348816, 0.6666666865348816, 1));
            borderMarkupExtension1.Thickness = 1;
            global::Xamarin.Forms.PancakeView.Border border1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.Border>)borderMarkupExtension1).ProvideValue(null);
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.BorderProperty, border1);
            shadowMarkupExtension1.SetValue(global::Xamarin.Forms.PancakeView.ShadowMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1));
            shadowMarkupExtension1.BlurRadius = 10F;
            shadowMarkupExtension1.Offset = ((global::Xamarin.Forms.Point)new global::Xamarin.Forms.PointTypeConverter().ConvertFromInvariantString("0,0"));
            global::Xamarin.Forms.PancakeView.DropShadow dropShadow1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.DropShadow>)shadowMarkupExtension1).ProvideValue(null);
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.ShadowProperty, dropShadow1);
            stackLayout8.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout2.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9019607901573181, 0.9019607901573181, 0.9019607901573181, 1));
            stackLayout2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 1, 0, 0));
            stackLayout2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 7));
            stackLayout2.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 25d);
            label3.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label3.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 16d);
            label3.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 5, 0, 0));
            label3.SetValue(global::Xamarin.Forms.Label.TextProperty, "DispoTime Leistungserfassung");
            stackLayout2.Children.Add(label3);
            stackLayout8.Children.Add(stackLayout2);
            stackLayout3.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout3.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9764705896377563, 0.9764705896377563, 0.9764705896377563, 1));
            stackLayout3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout3.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 12));
            label4.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label4.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label4.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label4.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 10, 0, 0));
            label4.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.WordWrap);
            label4.SetValue(global::Xamarin.Forms.Label.TextProperty, "Daten werden ermittelt...");
            stackLayout3.Children.Add(label4);
            stackLayout8.Children.Add(stackLayout3);
            boxView0.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 1d);
            boxView0.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.800000011920929, 0.800000011920929, 0.800000011920929, 1));
            boxView0.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout8.Children.Add(boxView0);
            boxView1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 1d);
            boxView1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1));
            boxView1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout8.Children.Add(boxView1);
            boxView2.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 1d);
            boxView2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9803921580314636, 0.9803921580314636, 0.9803921580314636, 1));
            boxView2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout8.Children.Add(boxView2);
            gridControlJobsPresence.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            gridControlJobsPresence.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(5, 0, 0, 0));
            gridControlJobsPresence.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 5d);
            gridControlJobsPresence.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0d);
            row4.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("55"));
            gridControlJobsPresence.RowDefinitions.Add(row4);
            column2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            gridControlJobsPresence.ColumnDefinitions.Add(column2);
            column3.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            gridControlJobsPresence.ColumnDefinitions.Add(column3);
            stackLayout4.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            stackLayout4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            stackLayout4.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            stackLayout4.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(5, 6, 0, 0));
            stackLayout4.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 2d);
            label5.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 3, 0, 0));
            label5.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label5.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label5.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label5.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            label5.SetValue(global::Xamarin.Forms.Label.TextProperty, "Anwesenheitszeit");
            stackLayout4.Children.Add(label5);

            label6.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
            label6.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label6.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label6.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            label6.SetValue(global::Xamarin.Forms.Label.TextProperty, "wird geladen...");
            stackLayout4.Children.Add(label6);
            gridControlJobsPresence.Children.Add(stackLayout4);
            stackLayout5.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            stackLayout5.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            stackLayout5.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            stackLayout5.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 7, 7, 7));
            buttonPresenceStart.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonPresenceStart.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.46666666865348816, 0.800000011920929, 0.46666666865348816, 1));
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Start");
            buttonPresenceStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 14d);
            buttonPresenceStart.Clicked += this.OnPresenceStart;
            stackLayout5.Children.Add(buttonPresenceStart);

            buttonPresenceStop.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonPresenceStop.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.800000011920929, 0.46666666865348816, 0.46666666865348816, 1));
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Stop");
            buttonPresenceStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 14d);
            buttonPresenceStop.Clicked += this.OnPresenceStop;
            stackLayout5.Children.Add(buttonPresenceStop);

            buttonPresenceInsertWizardWorktime.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonPresenceInsertWizardWorktime.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9686274528503418, 0.6823529601097107, 0.250980406999588, 1));
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 16d);
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonPresenceInsertWizardWorktime.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            buttonPresenceInsertWizardWorktime.Clicked += this.OnPresenceInsertWizardWorktime;
            buttonPresenceInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "+A");
            stackLayout5.Children.Add(buttonPresenceInsertWizardWorktime);

            buttonPresenceInsert.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonPresenceInsert.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9686274528503418, 0.6823529601097107, 0.250980406999588, 1));
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonPresenceInsert.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 20d);
            buttonPresenceInsert.Clicked += this.OnPresenceInsert;
            buttonPresenceInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "+");
            stackLayout5.Children.Add(buttonPresenceInsert);
            gridControlJobsPresence.Children.Add(stackLayout5);
            stackLayout8.Children.Add(gridControlJobsPresence);
            boxView3.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 1d);
            boxView3.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1));
            boxView3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            stackLayout8.Children.Add(boxView3);
            gridControlJobsWork.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            gridControlJobsWork.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 5d);
            gridControlJobsWork.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0d);
            gridControlJobsWork.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(5, 0, 0, 2));
            row5.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("55"));
            gridControlJobsWork.RowDefinitions.Add(row5);
            column4.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
            gridControlJobsWork.ColumnDefinitions.Add(column4);
            column5.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            gridControlJobsWork.ColumnDefinitions.Add(column5);
            stackLayout6.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            stackLayout6.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            stackLayout6.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Vertical);
            stackLayout6.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(5, 6, 0, 0));
            stackLayout6.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 2d);
            label7.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 5, 0, 0));
            label7.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label7.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label7.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            label7.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label7.SetValue(global::Xamarin.Forms.Label.TextProperty, "Auftragszeit");
            stackLayout6.Children.Add(label7);

            label8.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0));
            label8.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label8.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label8.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
            label8.SetValue(global::Xamarin.Forms.Label.TextProperty, "wird geladen...");
            stackLayout6.Children.Add(label8);
            gridControlJobsWork.Children.Add(stackLayout6);
            stackLayout7.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            stackLayout7.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            stackLayout7.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
            stackLayout7.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 7, 7, 7));
            buttonStart.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonStart.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.46666666865348816, 0.800000011920929, 0.46666666865348816, 1));
            buttonStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonStart.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Start");
            buttonStart.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 14d);
            buttonStart.Clicked += this.OnStart;
            stackLayout7.Children.Add(buttonStart);

            buttonStop.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonStop.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.800000011920929, 0.46666666865348816, 0.46666666865348816, 1));
            buttonStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonStop.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Stop");
            buttonStop.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 14d);
            buttonStop.Clicked += this.OnStop;
            stackLayout7.Children.Add(buttonStop);

            buttonInsertWizardWorktime.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonInsertWizardWorktime.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9686274528503418, 0.6823529601097107, 0.250980406999588, 1));
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 16d);
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonInsertWizardWorktime.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            buttonInsertWizardWorktime.Clicked += this.OnInsertWizardWorktime;
            buttonInsertWizardWorktime.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "+A");
            stackLayout7.Children.Add(buttonInsertWizardWorktime);

            buttonInsert.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            buttonInsert.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            buttonInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9686274528503418, 0.6823529601097107, 0.250980406999588, 1));
            buttonInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, global::Xamarin.Forms.Color.White);
            buttonInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            buttonInsert.SetValue(global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(5));
            buttonInsert.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            buttonInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 20d);
            buttonInsert.Clicked += this.OnInsert;
            buttonInsert.SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "+");
            stackLayout7.Children.Add(buttonInsert);
            gridControlJobsWork.Children.Add(stackLayout7);
            stackLayout8.Children.Add(gridControlJobsWork);
            gridLayoutDispoTime.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, stackLayout8);
            gridMain.Children.Add(gridLayoutDispoTime);

            gridLayoutActivities.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            gridLayoutActivities.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            gridLayoutActivities.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
            gridLayoutActivities.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 2);
            gridLayoutActivities.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            gridLayoutActivities.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new global::Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("3"));
            gridLayoutActivities.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            borderMarkupExtension2.SetValue(global::Xamarin.Forms.PancakeView.BorderMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.6666666865348816, 0.6666666865348816, 0.6666666865348816, 1));
            borderMarkupExtension2.Thickness = 1;
            global::Xamarin.Forms.PancakeView.Border border2 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.Border>)borderMarkupExtension2).ProvideValue(null);
            gridLayoutActivities.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.BorderProperty, border2);
            shadowMarkupExtension2.SetValue(global::Xamarin.Forms.PancakeView.ShadowMarkupExtension.ColorProperty, new global::Xamarin.Forms.Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1));
            shadowMarkupExtension2.BlurRadius = 10F;
            shadowMarkupExtension2.Offset = ((global::Xamarin.Forms.Point)new global::Xamarin.Forms.PointTypeConverter().ConvertFromInvariantString("0,0"));
            global::Xamarin.Forms.PancakeView.DropShadow dropShadow2 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.PancakeView.DropShadow>)shadowMarkupExtension2).ProvideValue(null);
            gridLayoutActivities.SetValue(global::Xamarin.Forms.PancakeView.PancakeView.ShadowProperty, dropShadow2);
            stackLayout10.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 1));
            stackLayout10.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, -1d);
            stackLayout9.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
            stackLayout9.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9019607901573181, 0.9019607901573181, 0.9019607901573181, 1));
            stackLayout9.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, -1));
            stackLayout9.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 7));
            stackLayout9.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 25d);
            label9.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            label9.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 16d);
            label9.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Black);
            label9.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10, 5, 0, 0));
            label9.SetValue(global::Xamarin.Forms.Label.TextProperty, "Wichtige Elemente");
            stackLayout9.Children.Add(label9);
            stackLayout10.Children.Add(stackLayout9);

            label10.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label10.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 13d);
            label10.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            label10.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(10));
            label10.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("True"));
            label10.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.6000000238418579, 0.6000000238418579, 0.6000000238418579, 1));
            label10.SetValue(global::Xamarin.Forms.Label.TextTypeProperty, global::Xamarin.Forms.TextType.Html);
            label10.SetValue(global::Xamarin.Forms.Label.TextProperty, "<b>Alles erledigt! :)</b><br/>Es sind keine aktuellen Aktivitätselemente <br/>für Sie vorhanden.");
            stackLayout10.Children.Add(label10);
            gridActivities.SetValue(global::Xamarin.Forms.VisualElement.MinimumHeightRequestProperty, 10d);
            gridActivities.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, -1, 0, 0));
            gridActivities.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.HeaderRowHeightProperty, 0d);
            gridActivities.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.HorizontalScrollBarVisibilityProperty, false);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.Star);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.AutoGenerateColumnsProperty, false);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.SelectionUnitProperty, global::Syncfusion.SfDataGrid.XForms.SelectionUnit.Row);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.AllowEditingProperty, false);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.RowHeightProperty, 50d);
            gridActivities.SetValue(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.SelectionModeProperty, global::Syncfusion.SfDataGrid.XForms.SelectionMode.None);
            gridActivities.GridTapped += this.OnGridActivitiesTapped;
            gridTextColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.IsHiddenProperty, true);
            gridTextColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTextColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, "ID");
            gridTextColumn2.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "id");
            gridActivities.Columns.Add(gridTextColumn2);
            gridTextColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.IsHiddenProperty, true);
            gridTextColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTextColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTextProperty, "date1");
            gridTextColumn3.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "id");
            gridActivities.Columns.Add(gridTextColumn3);

            gridTemplateColumn4.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderFontAttributeProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
            gridTemplateColumn4.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn4.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "date1readable");
            gridTemplateColumn4.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.LastColumnFill);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate8).LoadTemplate = new ActivityDateHeaderTemplate {
                parentValues = new object[] { dataTemplate8, gridTemplateColumn4, gridActivities, stackLayout10, gridLayoutActivities, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn4.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate8);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate9).LoadTemplate = new ActivityDateCellTemplate {
                parentValues = new object[] { dataTemplate9, gridTemplateColumn4, gridActivities, stackLayout10, gridLayoutActivities, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn4.CellTemplate = dataTemplate9;
            gridActivities.Columns.Add(gridTemplateColumn4);

            gridTemplateColumn5.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.TextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            gridTemplateColumn5.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.MappingNameProperty, "subject");
            gridTemplateColumn5.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.ColumnSizerProperty, global::Syncfusion.SfDataGrid.XForms.ColumnSizer.Auto);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate10).LoadTemplate = new ActivitySubjectHeaderTemplate {
                parentValues = new object[] { dataTemplate10, gridTemplateColumn5, gridActivities, stackLayout10, gridLayoutActivities, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn5.SetValue(global::Syncfusion.SfDataGrid.XForms.GridColumn.HeaderTemplateProperty, dataTemplate10);
            ((global::Xamarin.Forms.Internals.IDataTemplate)dataTemplate11).LoadTemplate = new ActivitySubjectCellTemplate {
                parentValues = new object[] { dataTemplate11, gridTemplateColumn5, gridActivities, stackLayout10, gridLayoutActivities, gridMain, scrollView0, page0 },
                root = page0
            }.LoadDataTemplate;
            gridTemplateColumn5.CellTemplate = dataTemplate11;
            gridActivities.Columns.Add(gridTemplateColumn5);
            stackLayout10.Children.Add(gridActivities);
            gridLayoutActivities.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, stackLayout10);
            gridMain.Children.Add(gridLayoutActivities);

            gridLoading.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(-15d));
            gridLoading.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
            gridLoading.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            gridLoading.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 2);
            gridLoading.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 4);
            gridLoading.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(1, 1, 1, 0.800000011920929));
            gridLoading.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            gridLoading.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
            gridLoading.Children.Add(busyControl0);
            gridMain.Children.Add(gridLoading);
            scrollView0.Content = gridMain;
            page0.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, scrollView0);
        }

        // Column template loaders used above: each one builds its view from its factory in the PageDashboard.*Templates.cs files.
        private class TemplateLoader { public object[] parentValues; public object root; }
        /// <summary>
        /// Each loader calls its factory with no page instance, so those factory methods must be
        /// static. LoadDataTemplate builds a fresh view each time the grid asks for a header or a
        /// cell.
        /// </summary>
        private class ScheduleDateHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateTimeHeaderTemplate().CreateContent(); }
        private class ScheduleDateCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreateTimeCellTemplate().CreateContent(); }
        private class ScheduleJobNumberHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateJobHeaderTemplate().CreateContent(); }
        private class ScheduleJobNumberCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreateJobTemplate().CreateContent(); }
        private class ScheduleGroupHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateServiceHeaderTemplate().CreateContent(); }
        private class ScheduleGroupCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreatePersonGroupTemplate().CreateContent(); }
        private class ScheduleAppointmentHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateAdditionalInfoHeaderTemplate().CreateContent(); }
        private class ScheduleAppointmentCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreateAdditionalInfoCellTemplate().CreateContent(); }
        private class ActivityDateHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateDateTypeHeaderTemplate().CreateContent(); }
        private class ActivityDateCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreateDateActivityTemplate().CreateContent(); }
        private class ActivitySubjectHeaderTemplate : TemplateLoader { public object LoadDataTemplate() => CreateSubjectHeaderTemplate().CreateContent(); }
        private class ActivitySubjectCellTemplate : TemplateLoader { public object LoadDataTemplate() => CreateSubjectTextTemplate().CreateContent(); }
    }
}
