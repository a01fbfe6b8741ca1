/*
 * Builds the page layout in code: a header card with three empty value labels and an insert
 * button, above a parts grid with nine template columns.
 */
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageReport : PageBase
    {
        private Grid MainGrid;
        private Label LabelJobNumber;
        private Label LabelDate;
        private Label LabelShift;
        private SfButton ButtonInsert;
        private Label LabelNoParts;
        /// <summary>
        /// Its first two columns stay frozen during horizontal scrolling.
        /// </summary>
        private SfDataGrid GridParts;

        private void InitializeComponent()
        {
            Title = "";
            NavigationPage.SetHasNavigationBar(this, true);
            Padding = new Thickness(0);

            Thickness mainPadding = new Thickness(0);
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS) mainPadding = new Thickness(15);
            else if (Device.RuntimePlatform == Device.UWP) mainPadding = new Thickness(25);

            MainGrid = new Grid { StyleId = "MainGrid", Padding = mainPadding };
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Report header
            PancakeView reportView = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                CornerRadius = new CornerRadius(3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10f, Offset = new Point(0, 0) }
            };
            Grid.SetRow(reportView, 0);
            Grid.SetColumnSpan(reportView, 3);

            StackLayout reportStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 8)
            };

            StackLayout reportTitleStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.FromHex("#E6E6E6"),
                Margin = new Thickness(0, 1, 0, 5),
                Padding = new Thickness(0, 0, 0, 10),
                HeightRequest = 25
            };
            reportTitleStack.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(10, 8, 0, 0),
                Text = "Bericht"
            });
            reportStack.Children.Add(reportTitleStack);

            Grid reportGrid = new Grid { Margin = new Thickness(0, 0, 0, 8) };
            reportGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            reportGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            reportGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            reportGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140) });
            reportGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Label labelJobCaption = new Label
            {
                Margin = new Thickness(10, 2, 0, 0),
                FontSize = 13,
                TextColor = Color.Black,
                Text = "Auftrag"
            };
            Grid.SetRow(labelJobCaption, 0);
            Grid.SetColumn(labelJobCaption, 0);
            reportGrid.Children.Add(labelJobCaption);

            LabelJobNumber = new Label
            {
                StyleId = "LabelJobNumber",
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 13,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(LabelJobNumber, 0);
            Grid.SetColumn(LabelJobNumber, 1);
            Grid.SetColumnSpan(LabelJobNumber, 4);
            reportGrid.Children.Add(LabelJobNumber);

            Label labelDateCaption = new Label
            {
                Margin = new Thickness(10, 2, 0, 0),
                FontSize = 13,
                TextColor = Color.Black,
                Text = "Berichtsdatum"
            };
            Grid.SetRow(labelDateCaption, 1);
            Grid.SetColumn(labelDateCaption, 0);
            reportGrid.Children.Add(labelDateCaption);

            LabelDate = new Label
            {
                StyleId = "LabelDate",
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 13,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.Black,
                Text = "",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(LabelDate, 1);
            Grid.SetColumn(LabelDate, 1);
            Grid.SetColumnSpan(LabelDate, 4);
            reportGrid.Children.Add(LabelDate);

            Label labelShiftCaption = new Label
            {
                Margin = new Thickness(10, 2, 0, 0),
                FontSize = 13,
                TextColor = Color.Black,
                Text = "Schicht"
            };
            Grid.SetRow(labelShiftCaption, 2);
            Grid.SetColumn(labelShiftCaption, 0);
            reportGrid.Children.Add(labelShiftCaption);

            LabelShift = new Label
            {
                StyleId = "LabelShift",
                Margin = new Thickness(0, 5, 0, 0),
                FontSize = 13,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.Black,
                Text = "",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(LabelShift, 2);
            Grid.SetColumn(LabelShift, 1);
            Grid.SetColumnSpan(LabelShift, 4);
            reportGrid.Children.Add(LabelShift);

            reportStack.Children.Add(reportGrid);

            BoxView separator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#DDDDDD")
            };
            Grid.SetRow(separator, 3);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 5);
            reportStack.Children.Add(separator);

            ButtonInsert = new SfButton
            {
                StyleId = "ButtonInsert",
                Margin = new Thickness(10, 8, 10, 2),
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.FromHex("#F7AE40"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = new Thickness(5),
                Text = "Neue Erfassung"
            };
            ButtonInsert.Clicked += OnInsertPart;
            reportStack.Children.Add(ButtonInsert);

            reportView.Content = reportStack;
            MainGrid.Children.Add(reportView);

            // Work parts
            PancakeView partsView = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                CornerRadius = new CornerRadius(3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10f, Offset = new Point(0, 0) }
            };
            Grid.SetRow(partsView, 1);
            Grid.SetColumnSpan(partsView, 3);

            StackLayout partsStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0)
            };

            StackLayout partsTitleStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.FromHex("#E6E6E6"),
                Margin = new Thickness(0, 1, 0, 0),
                Padding = new Thickness(0, 0, 0, 10),
                HeightRequest = 25
            };
            partsTitleStack.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(10, 8, 0, 0),
                Text = "Werkteile"
            });
            partsStack.Children.Add(partsTitleStack);

            StackLayout partsContentStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            LabelNoParts = new Label
            {
                StyleId = "LabelNoParts",
                Margin = new Thickness(10, 10, 10, 0),
                HorizontalOptions = LayoutOptions.Center,
                Text = "In diesem Bericht sind keine Werkteile enthalten",
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14,
                TextColor = Color.FromHex("#999999"),
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };
            partsContentStack.Children.Add(LabelNoParts);

            GridParts = new SfDataGrid
            {
                StyleId = "GridParts",
                VerticalOverScrollMode = VerticalOverScrollMode.None,
                FrozenColumnsCount = 2,
                Margin = new Thickness(0, -10, 0, 0),
                ShowColumnWhenGrouped = false,
                ColumnSizer = ColumnSizer.Star,
                AutoGenerateColumns = false,
                SelectionUnit = SelectionUnit.Row,
                AllowEditing = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None,
                HorizontalScrollBarVisibility = true
            };
            GridParts.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            GridParts.GridTapped += OnGridTapped;
            GridParts.GridLongPressed += OnGridLongPressed;

            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "partnumber1",
                HeaderTemplate = CreatePartHeaderTemplate(),
                CellTemplate = CreatePartCellTemplate(),
                ColumnSizer = ColumnSizer.Star,
                MinimumWidth = 100
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "part_containernumber",
                HeaderTemplate = CreateSerialHeaderTemplate(),
                CellTemplate = CreateContainerSerialTemplate(),
                ColumnSizer = ColumnSizer.Star,
                MinimumWidth = 80
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.Start,
                MappingName = "part_chargenr",
                HeaderTemplate = CreateChargeHeaderTemplate(),
                CellTemplate = CreateChargeDeliveryTemplate(),
                ColumnSizer = ColumnSizer.Auto,
                MaximumWidth = 150,
                MinimumWidth = 80
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.End,
                TextAlignment = TextAlignment.End,
                MappingName = "count_checked",
                HeaderTemplate = CreateCheckedHeaderTemplate(),
                CellTemplate = CreateCheckedCellTemplate(),
                Width = 90
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.End,
                TextAlignment = TextAlignment.End,
                MappingName = "count_ok",
                HeaderTemplate = CreateOkHeaderTemplate(),
                CellTemplate = CreateOkCellTemplate(),
                Width = 90
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.End,
                TextAlignment = TextAlignment.End,
                MappingName = "count_notok",
                HeaderTemplate = CreateNotOkHeaderTemplate(),
                CellTemplate = NotOkCellTemplate,
                Width = 90
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.End,
                TextAlignment = TextAlignment.End,
                MappingName = "count_reworked",
                HeaderTemplate = ReworkedHeaderTemplate,
                CellTemplate = ReworkedCellTemplate,
                Width = 90
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.End,
                TextAlignment = TextAlignment.End,
                MappingName = "count_reworked_ok",
                HeaderTemplate = ReworkedOkHeaderTemplate,
                CellTemplate = ReworkedOkCellTemplate,
                Width = 90
            });
            GridParts.Columns.Add(new GridTemplateColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderTextAlignment = TextAlignment.Start,
                TextAlignment = TextAlignment.End,
                MappingName = "count_failed",
                HeaderTemplate = CreateLockedHeaderTemplate(),
                CellTemplate = CreateFailedCountCellTemplate(),
                Width = 90
            });

            partsContentStack.Children.Add(GridParts);
            partsStack.Children.Add(partsContentStack);
            partsView.Content = partsStack;
            MainGrid.Children.Add(partsView);

            Content = MainGrid;
        }
    }
}
