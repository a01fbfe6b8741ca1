/*
 * Builds this page's whole view tree in code, inside a ScrollView: a counts panel, an
 * error-details panel and a back button stacked in a three-row grid. The counts panel shows a part
 * label and a grid of count labels, one row per category and three count columns. Those labels
 * start with placeholder text and are kept in fields so the page can fill them later. The
 * error-details panel holds a hidden hint label and a read-only data grid with six template
 * columns. Each column's header and cell views are made on demand by loader objects that take
 * their DataTemplate from the page.
 */
using SignaturePad.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Pancake = Xamarin.Forms.PancakeView;

namespace CYDARA
{
    public partial class PageReportPartEditErrorDetails : PageBase
    {
        /// <summary>
        /// InitializeComponent assigns every one of these fields, so each is null until it has run.
        /// </summary>
        private Grid MainGrid;
        private Label LabelPart;
        private Label LabelCountNotOk;
        private Label LabelCountNotOkUsed;
        private Label LabelCountNotOkOpen;
        private Label LabelCountReworked;
        private Label LabelCountReworkedUsed;
        private Label LabelCountReworkedOpen;
        private Label LabelCountReworkedOK;
        private Label LabelCountReworkedOKUsed;
        private Label LabelCountReworkedOKOpen;
        private Label LabelCountFailed;
        private Label LabelCountFailedUsed;
        private Label LabelCountFailedOpen;
        private SfButton ButtonInsert;
        private Label LabelNoErrorDetails;
        private SfDataGrid GridErrorDetails;
        private SfButton ButtonBack;

        /// <summary>
        /// Padding is 15 on Android and iOS, 25 on UWP, and zero on any other platform. MainGrid
        /// rows are: auto height for the counts panel, star height for the error panel, and a fixed
        /// 60 for the back button. Content is set only at the end, after the whole tree has been
        /// built.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "";
            NavigationPage.SetHasNavigationBar(this, true);
            Padding = new Thickness(0);

            var scrollView = new ScrollView();

            Thickness mainPadding = default(Thickness);
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                mainPadding = new Thickness(15, 15, 15, 15);
            else if (Device.RuntimePlatform == Device.UWP)
                mainPadding = new Thickness(25, 25, 25, 25);

            MainGrid = new Grid { Padding = mainPadding };
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Panel with the part number and its counts
            var countsPanel = CreatePanel(0);
            var countsOuterLayout = new StackLayout();
            var countsLayout = new StackLayout { Padding = new Thickness(15, 0, 15, 10) };
            var countsGrid = new Grid();
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            countsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            countsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            countsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            countsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            countsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            countsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var partLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 5 };
            Grid.SetRow(partLayout, 0);
            Grid.SetColumn(partLayout, 0);
            Grid.SetColumnSpan(partLayout, 5);
            LabelPart = new Label
            {
                FontSize = 18,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Text = "0000000",
                Margin = new Thickness(0, 5, 0, 0)
            };
            partLayout.Children.Add(LabelPart);
            partLayout.Children.Add(CreateSeparator());
            countsGrid.Children.Add(partLayout);

            countsGrid.Children.Add(CreateColumnHeader("gesamt", 1));
            countsGrid.Children.Add(CreateColumnHeader("verteilt", 2));
            countsGrid.Children.Add(CreateColumnHeader("zu verteilen", 3));

            countsGrid.Children.Add(CreateRowTitle("n.i.O", 2));
            LabelCountNotOk = CreateCountLabel(2, 1, true);
            countsGrid.Children.Add(LabelCountNotOk);
            LabelCountNotOkUsed = CreateCountLabel(2, 2, false);
            countsGrid.Children.Add(LabelCountNotOkUsed);
            LabelCountNotOkOpen = CreateCountLabel(2, 3, false);
            countsGrid.Children.Add(LabelCountNotOkOpen);

            countsGrid.Children.Add(CreateRowTitle("nachg.", 3));
            LabelCountReworked = CreateCountLabel(3, 1, true);
            countsGrid.Children.Add(LabelCountReworked);
            LabelCountReworkedUsed = CreateCountLabel(3, 2, false);
            countsGrid.Children.Add(LabelCountReworkedUsed);
            LabelCountReworkedOpen = CreateCountLabel(3, 3, false);
            countsGrid.Children.Add(LabelCountReworkedOpen);

            countsGrid.Children.Add(CreateRowTitle("i.O. n. Nacharbeit", 4));
            LabelCountReworkedOK = CreateCountLabel(4, 1, true);
            countsGrid.Children.Add(LabelCountReworkedOK);
            LabelCountReworkedOKUsed = CreateCountLabel(4, 2, false);
            countsGrid.Children.Add(LabelCountReworkedOKUsed);
            LabelCountReworkedOKOpen = CreateCountLabel(4, 3, false);
            countsGrid.Children.Add(LabelCountReworkedOKOpen);

            countsGrid.Children.Add(CreateRowTitle("gesperrt", 5));
            LabelCountFailed = CreateCountLabel(5, 1, true);
            countsGrid.Children.Add(LabelCountFailed);
            LabelCountFailedUsed = CreateCountLabel(5, 2, false);
            countsGrid.Children.Add(LabelCountFailedUsed);
            LabelCountFailedOpen = CreateCountLabel(5, 3, false);
            countsGrid.Children.Add(LabelCountFailedOpen);

            var insertLayout = new StackLayout { Spacing = 5 };
            Grid.SetRow(insertLayout, 6);
            Grid.SetColumnSpan(insertLayout, 5);
            insertLayout.Children.Add(CreateSeparator());
            ButtonInsert = new SfButton
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 240,
                HeightRequest = 42,
                BackgroundColor = Color.FromHex("#F7AE40"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                Text = "Neuer Fehlerdetail-Eintrag"
            };
            ButtonInsert.Clicked += ButtonInsert_Clicked;
            insertLayout.Children.Add(ButtonInsert);
            countsGrid.Children.Add(insertLayout);

            countsLayout.Children.Add(countsGrid);
            countsOuterLayout.Children.Add(countsLayout);
            countsPanel.Content = countsOuterLayout;
            MainGrid.Children.Add(countsPanel);

            // Panel with the error details
            var errorDetailsPanel = CreatePanel(1);
            var errorDetailsLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            LabelNoErrorDetails = new Label
            {
                Margin = new Thickness(10, 10, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Für dieses Werkteil wurden bisher keine Fehlerdetails erfasst",
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.FromHex("#999999"),
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };
            errorDetailsLayout.Children.Add(LabelNoErrorDetails);

            GridErrorDetails = new SfDataGrid
            {
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOverScrollMode = VerticalOverScrollMode.None,
                FrozenColumnsCount = 2,
                Margin = new Thickness(0, 0, 0, 0),
                ShowColumnWhenGrouped = false,
                ColumnSizer = ColumnSizer.Star,
                AutoGenerateColumns = false,
                SelectionUnit = SelectionUnit.Row,
                AllowEditing = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None,
                HorizontalScrollBarVisibility = true
            };
            GridErrorDetails.GridTapped += GridErrorDetails_GridTapped;
            GridErrorDetails.GridLongPressed += GridErrorDetails_GridLongPressed;

            object[] TemplateParents(DataTemplate template, GridColumn column) =>
                new object[] { template, column, GridErrorDetails, errorDetailsLayout, errorDetailsPanel, MainGrid, scrollView, this };

            var columnCatalogueNumber = CreateErrorDetailsColumn("cataloguenumber", ColumnSizer.Auto, 50);
            columnCatalogueNumber.HeaderTemplate = CreateTemplate(t => new CatalogueNumberHeaderTemplate { parentValues = TemplateParents(t, columnCatalogueNumber), root = this }.LoadDataTemplate);
            columnCatalogueNumber.CellTemplate = CreateTemplate(t => new CatalogueNumberCellTemplate { parentValues = TemplateParents(t, columnCatalogueNumber), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnCatalogueNumber);

            var columnErrorDescription = CreateErrorDetailsColumn("errordescription", ColumnSizer.Star, 100);
            columnErrorDescription.HeaderTemplate = CreateTemplate(t => new ErrorDescriptionHeaderTemplate { parentValues = TemplateParents(t, columnErrorDescription), root = this }.LoadDataTemplate);
            columnErrorDescription.CellTemplate = CreateTemplate(t => new ErrorDescriptionCellTemplate { parentValues = TemplateParents(t, columnErrorDescription), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnErrorDescription);

            var columnCountNotOk = CreateErrorDetailsColumn("countnotok", ColumnSizer.Star, 100);
            columnCountNotOk.MaximumWidth = 150;
            columnCountNotOk.HeaderTemplate = CreateTemplate(t => new CountNotOkHeaderTemplate { parentValues = TemplateParents(t, columnCountNotOk), root = this }.LoadDataTemplate);
            columnCountNotOk.CellTemplate = CreateTemplate(t => new CountNotOkCellTemplate { parentValues = TemplateParents(t, columnCountNotOk), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnCountNotOk);

            var columnCountReworked = CreateErrorDetailsColumn("countreworked", ColumnSizer.Star, 100);
            columnCountReworked.MaximumWidth = 150;
            columnCountReworked.HeaderTemplate = CreateTemplate(t => new CountReworkedHeaderTemplate { parentValues = TemplateParents(t, columnCountReworked), root = this }.LoadDataTemplate);
            columnCountReworked.CellTemplate = CreateTemplate(t => new CountReworkedCellTemplate { parentValues = TemplateParents(t, columnCountReworked), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnCountReworked);

            var columnCountReworkedOk = CreateErrorDetailsColumn("countreworkedok", ColumnSizer.Star, 100);
            columnCountReworkedOk.MaximumWidth = 150;
            columnCountReworkedOk.HeaderTemplate = CreateTemplate(t => new CountReworkedOkHeaderTemplate { parentValues = TemplateParents(t, columnCountReworkedOk), root = this }.LoadDataTemplate);
            columnCountReworkedOk.CellTemplate = CreateTemplate(t => new CountReworkedOkCellTemplate { parentValues = TemplateParents(t, columnCountReworkedOk), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnCountReworkedOk);

            var columnCountFailed = CreateErrorDetailsColumn("countfailed", ColumnSizer.Star, 100);
            columnCountFailed.MaximumWidth = 150;
            columnCountFailed.HeaderTemplate = CreateTemplate(t => new CountFailedHeaderTemplate { parentValues = TemplateParents(t, columnCountFailed), root = this }.LoadDataTemplate);
            columnCountFailed.CellTemplate = CreateTemplate(t => new CountFailedCellTemplate { parentValues = TemplateParents(t, columnCountFailed), root = this }.LoadDataTemplate);
            GridErrorDetails.Columns.Add(columnCountFailed);

            errorDetailsLayout.Children.Add(GridErrorDetails);
            errorDetailsPanel.Content = errorDetailsLayout;
            MainGrid.Children.Add(errorDetailsPanel);

            ButtonBack = new SfButton
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 50,
                FontAttributes = FontAttributes.Bold,
                Text = "Zurück zur Werkteileansicht",
                BackgroundColor = Color.FromHex("#F7AE40"),
                CornerRadius = new Thickness(5)
            };
            Grid.SetRow(ButtonBack, 2);
            Grid.SetColumn(ButtonBack, 0);
            Grid.SetColumnSpan(ButtonBack, 2);
            ButtonBack.Clicked += ButtonBack_Clicked;
            MainGrid.Children.Add(ButtonBack);

            scrollView.Content = MainGrid;
            Content = scrollView;
        }

        /// <summary>
        /// Places a new panel in the given MainGrid row, spanning both columns. The caller still
        /// has to set its Content and add it to MainGrid.
        /// </summary>
        private static Pancake.PancakeView CreatePanel(int row)
        {
            var panel = new Pancake.PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Pancake.Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new Pancake.DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10, Offset = new Point(0, 0) }
            };
            // Attached grid properties are stored on the view itself, so setting them before the
            // panel joins a grid still takes effect.
            Grid.SetRow(panel, row);
            Grid.SetColumnSpan(panel, 2);
            return panel;
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#CCCCCC"),
                Margin = new Thickness(0, 5, 0, 5)
            };
        }

        /// <summary>
        /// Every header goes on counts-grid row 1, the fixed 18-unit row. Callers pass the count
        /// columns 1 to 3.
        /// </summary>
        private static Label CreateColumnHeader(string text, int column)
        {
            var label = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                MinimumWidthRequest = 100,
                TextColor = Color.FromHex("#555555"),
                Text = text
            };
            Grid.SetRow(label, 1);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// Titles sit in column 0. Callers use rows 2 to 5, one for each count category.
        /// </summary>
        private static Label CreateRowTitle(string text, int row)
        {
            var label = new Label
            {
                FontSize = 14,
                TextColor = Color.Black,
                Text = text
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            return label;
        }

        /// <summary>
        /// Example: CreateCountLabel(3, 2, false) gives a plain label showing "0" in row 3, column
        /// 2. Callers pass bold only for column 1.
        /// </summary>
        private static Label CreateCountLabel(int row, int column, bool bold)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14,
                TextColor = Color.Black,
                Text = "0"
            };
            if (bold)
                label.FontAttributes = FontAttributes.Bold;
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// The grid has AutoGenerateColumns off, so only columns built here appear. MappingName
        /// ties each column to its data field.
        /// </summary>
        private static GridTemplateColumn CreateErrorDetailsColumn(string mappingName, ColumnSizer columnSizer, double minimumWidth)
        {
            return new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = mappingName,
                ColumnSizer = columnSizer,
                MinimumWidth = minimumWidth
            };
        }

        /// <summary>
        /// The loader factory receives the template it belongs to, so that template can be passed
        /// on into the loader. LoadTemplate is reached through the IDataTemplate interface cast,
        /// and the grid calls it each time it needs a header or cell view.
        /// </summary>
        private static DataTemplate CreateTemplate(Func<DataTemplate, Func<object>> createLoader)
        {
            var template = new DataTemplate();
            ((IDataTemplate)template).LoadTemplate = createLoader(template);
            return template;
        }

        /// <summary>
        /// Loaders named by the column templates above; each hands out the view of its template
        /// from the CatalogueTemplates, CountTemplates or FailedTemplates part (root is this page).
        /// </summary>
        private class TemplateLoader
        {
            /// <summary>
            /// Filled by TemplateParents with the template, then its column, the data grid and each
            /// enclosing container up to the page.
            /// </summary>
            public object[] parentValues;
            /// <summary>
            /// Must be set before the first load, because LoadDataTemplate passes it to the
            /// selector. The initializers in InitializeComponent set it.
            /// </summary>
            public PageReportPartEditErrorDetails root;
            private readonly Func<PageReportPartEditErrorDetails, DataTemplate> _template;
            protected TemplateLoader(Func<PageReportPartEditErrorDetails, DataTemplate> template) { _template = template; }
            /// <summary>
            /// Runs the selector again and calls CreateContent on every load, so each header or
            /// cell gets its own view instance.
            /// </summary>
            public object LoadDataTemplate() => _template(root).CreateContent();
        }
        /// <summary>
        /// This and the next eight loaders ignore the page argument and read a template member
        /// directly.
        /// </summary>
        private class CatalogueNumberHeaderTemplate : TemplateLoader { public CatalogueNumberHeaderTemplate() : base(p => NumberHeaderTemplate) { } }
        private class CatalogueNumberCellTemplate : TemplateLoader { public CatalogueNumberCellTemplate() : base(p => NumberCellTemplate) { } }
        private class ErrorDescriptionHeaderTemplate : TemplateLoader { public ErrorDescriptionHeaderTemplate() : base(p => DescriptionHeaderTemplate) { } }
        private class ErrorDescriptionCellTemplate : TemplateLoader { public ErrorDescriptionCellTemplate() : base(p => DescriptionCellTemplate) { } }
        private class CountNotOkHeaderTemplate : TemplateLoader { public CountNotOkHeaderTemplate() : base(p => NotOkHeaderTemplate) { } }
        private class CountNotOkCellTemplate : TemplateLoader { public CountNotOkCellTemplate() : base(p => NotOkCellTemplate) { } }
        private class CountReworkedHeaderTemplate : TemplateLoader { public CountReworkedHeaderTemplate() : base(p => ReworkedHeaderTemplate) { } }
        private class CountReworkedCellTemplate : TemplateLoader { public CountReworkedCellTemplate() : base(p => ReworkedCellTemplate) { } }
        private class CountReworkedOkHeaderTemplate : TemplateLoader { public CountReworkedOkHeaderTemplate() : base(p => OkAfterReworkHeaderTemplate) { } }
        /// <summary>
        /// This loader and the two after it call a method on root, so that method runs again on
        /// every load.
        /// </summary>
        private class CountReworkedOkCellTemplate : TemplateLoader { public CountReworkedOkCellTemplate() : base(p => p.CreateReworkedOkCountTemplate()) { } }
        private class CountFailedHeaderTemplate : TemplateLoader { public CountFailedHeaderTemplate() : base(p => p.CreateLockedTemplate()) { } }
        private class CountFailedCellTemplate : TemplateLoader { public CountFailedCellTemplate() : base(p => p.CreateFailedCountTemplate()) { } }
    }
}
