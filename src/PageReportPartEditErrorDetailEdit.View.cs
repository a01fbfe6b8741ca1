/*
 * Builds the page's interface in code as a scrolling three-row grid. The first card shows a table
 * of totals, distributed counts and open counts. The second card holds two editable catalogue
 * combo boxes and four numeric entries. The last row has the save and cancel buttons. The count
 * labels, inputs and buttons are kept in fields so other code can read and fill them, each entry
 * raises OnValueChanged when its text changes, and ParseCount turns entry text into a number.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;

namespace CYDARA
{
    public partial class PageReportPartEditErrorDetailEdit : PageBase
    {
        #region Layout

        /// <summary>
        /// ButtonColor is shared by the save, cancel and catalogue buttons; BorderColor is used for
        /// card borders and unfocused input strokes.
        /// </summary>
        private static readonly Color ButtonColor = Color.FromHex("#F7AE40");
        private static readonly Color BorderColor = Color.FromHex("#AAAAAA");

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
        private SfComboBox cmbCatalogueNumber;
        private SfButton ButtonCatalogueSelector1;
        private SfComboBox cmbErrorDescription;
        private SfButton ButtonCatalogueSelector2;
        private Entry txtNotOK;
        private Entry txtReworked;
        private Entry txtReworkedOK;
        private Entry txtFailed;
        private SfButton ButtonOK;
        private SfButton ButtonCancel;

        /// <summary>
        /// Creates every control field, so none of them may be touched before this runs; cards go
        /// into grid rows 0 and 1 and the buttons go into row 2, one per column.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "";
            NavigationPage.SetHasNavigationBar(this, true);
            Padding = new Thickness(0);

            MainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 60 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    MainGrid.Padding = new Thickness(15, 15, 15, 15);
                    break;
                case Device.UWP:
                    MainGrid.Padding = new Thickness(25, 25, 25, 25);
                    break;
            }

            // Übersicht der Anzahlen
            Grid countGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 18 },
                    new RowDefinition { Height = 20 },
                    new RowDefinition { Height = 20 },
                    new RowDefinition { Height = 20 },
                    new RowDefinition { Height = 20 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 100 },
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = 70 },
                    new ColumnDefinition { Width = 70 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            LabelPart = new Label
            {
                FontSize = 18,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Text = "0000000",
                Margin = new Thickness(0, 5, 0, 0)
            };
            StackLayout header = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Children =
                {
                    LabelPart,
                    new BoxView { HeightRequest = 1, BackgroundColor = Color.FromHex("#CCCCCC"), Margin = new Thickness(0, 5, 0, 5) }
                }
            };
            Grid.SetColumnSpan(header, 5);
            countGrid.Children.Add(header, 0, 0);

            AddColumnTitle(countGrid, 1, "gesamt");
            AddColumnTitle(countGrid, 2, "verteilt");
            AddColumnTitle(countGrid, 3, "zu verteilen");

            AddRowTitle(countGrid, 2, "n.i.O");
            LabelCountNotOk = AddCountLabel(countGrid, 2, 1, true);
            LabelCountNotOkUsed = AddCountLabel(countGrid, 2, 2, false);
            LabelCountNotOkOpen = AddCountLabel(countGrid, 2, 3, false);

            AddRowTitle(countGrid, 3, "nachg.");
            LabelCountReworked = AddCountLabel(countGrid, 3, 1, true);
            LabelCountReworkedUsed = AddCountLabel(countGrid, 3, 2, false);
            LabelCountReworkedOpen = AddCountLabel(countGrid, 3, 3, false);

            AddRowTitle(countGrid, 4, "i.O. n. Nacharbeit");
            LabelCountReworkedOK = AddCountLabel(countGrid, 4, 1, true);
            LabelCountReworkedOKUsed = AddCountLabel(countGrid, 4, 2, false);
            LabelCountReworkedOKOpen = AddCountLabel(countGrid, 4, 3, false);

            AddRowTitle(countGrid, 5, "gesperrt");
            LabelCountFailed = AddCountLabel(countGrid, 5, 1, true);
            LabelCountFailedUsed = AddCountLabel(countGrid, 5, 2, false);
            LabelCountFailedOpen = AddCountLabel(countGrid, 5, 3, false);

            MainGrid.Children.Add(CreateCard(0, countGrid));

            // Eingabe der Fehlerdaten
            cmbCatalogueNumber = CreateComboBox();
            ButtonCatalogueSelector1 = CreateCatalogueButton();
            StackLayout catalogueNumberRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = { CreateInputLayout("Katalognummer", cmbCatalogueNumber, true), ButtonCatalogueSelector1 }
            };

            cmbErrorDescription = CreateComboBox();
            ButtonCatalogueSelector2 = CreateCatalogueButton();
            StackLayout errorDescriptionRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = { CreateInputLayout("Fehlerbeschreibung", cmbErrorDescription, true), ButtonCatalogueSelector2 }
            };

            txtNotOK = CreateCountEntry(Color.DarkRed);
            txtReworked = CreateCountEntry(Color.Orange);
            txtReworkedOK = CreateCountEntry(Color.Orange);
            txtFailed = CreateCountEntry(Color.DarkRed);

            StackLayout inputStack = new StackLayout
            {
                Padding = new Thickness(15, 0, 15, 10),
                Children =
                {
                    catalogueNumberRow,
                    errorDescriptionRow,
                    CreateInputLayout("n.i.O.", txtNotOK, false),
                    CreateInputLayout("nachgearbeitet", txtReworked, false),
                    CreateInputLayout("i.O. n. Nacharbeit", txtReworkedOK, false),
                    CreateInputLayout("gesperrt", txtFailed, false)
                }
            };

            MainGrid.Children.Add(CreateCard(1, inputStack, false));

            // Schaltflächen
            ButtonOK = new SfButton
            {
                Margin = new Thickness(0, 15, 0, 0),
                HeightRequest = 50,
                FontAttributes = FontAttributes.Bold,
                Text = "Speichern",
                BackgroundColor = ButtonColor,
                CornerRadius = new Thickness(5)
            };
            ButtonOK.Clicked += ButtonOK_Clicked;
            MainGrid.Children.Add(ButtonOK, 0, 2);

            ButtonCancel = new SfButton
            {
                Margin = new Thickness(0, 15, 0, 0),
                HeightRequest = 50,
                Text = "Abbrechen",
                BackgroundColor = ButtonColor,
                CornerRadius = new Thickness(5)
            };
            ButtonCancel.Clicked += ButtonCancel_Clicked;
            MainGrid.Children.Add(ButtonCancel, 1, 2);

            Content = new ScrollView { Content = MainGrid };
        }

        /// <summary>
        /// Places the card in the given grid row across both columns; pass wrapPadding false when
        /// the content already carries its own padding, as the input stack does, so the padding is
        /// not doubled.
        /// </summary>
        private static PancakeView CreateCard(int row, View content, bool wrapPadding = true)
        {
            View inner = content;
            if (wrapPadding)
            {
                inner = new StackLayout
                {
                    Padding = new Thickness(15, 0, 15, 10),
                    Children = { content }
                };
            }

            PancakeView card = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.White,
                CornerRadius = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = BorderColor, Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10, Offset = new Point(0, 0) },
                Content = new StackLayout { Children = { inner } }
            };
            // The row and span are set here as attached properties, so callers only need to add
            // the returned card to the grid without coordinates.
            Grid.SetRow(card, row);
            Grid.SetColumnSpan(card, 2);
            return card;
        }

        /// <summary>
        /// Column titles go in row 1 of the count grid, under the header in row 0, and are
        /// end-aligned so they line up with the count labels below.
        /// </summary>
        private static void AddColumnTitle(Grid grid, int column, string text)
        {
            grid.Children.Add(new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                MinimumWidthRequest = 100,
                TextColor = Color.FromHex("#555555"),
                Text = text
            }, column, 1);
        }

        private static void AddRowTitle(Grid grid, int row, string text)
        {
            grid.Children.Add(new Label { FontSize = 14, TextColor = Color.Black, Text = text }, 0, row);
        }

        /// <summary>
        /// Returns the label so the caller can keep it in a field; note that Grid.Children.Add
        /// takes column before row, the reverse of this method's parameters.
        /// </summary>
        private static Label AddCountLabel(Grid grid, int row, int column, bool bold)
        {
            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None,
                FontSize = 14,
                TextColor = Color.Black,
                Text = "0"
            };
            grid.Children.Add(label, column, row);
            return label;
        }

        private static SfTextInputLayout CreateInputLayout(string hint, View input, bool fill)
        {
            SfTextInputLayout layout = new SfTextInputLayout
            {
                Hint = hint,
                Margin = new Thickness(0, 0, 0, 0),
                ReserveSpaceForAssistiveLabels = false,
                ContainerType = ContainerType.None,
                UnfocusedColor = BorderColor,
                FocusedStrokeWidth = 1,
                UnfocusedStrokeWidth = 1,
                EnableHintAnimation = false,
                InputView = input
            };
            // Only the combo box rows pass fill, so the input stretches and leaves the catalogue
            // button at the right end of its row.
            if (fill) layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            return layout;
        }

        private static SfComboBox CreateComboBox()
        {
            // Editable mode lets the user type a value instead of only picking from the drop-down.
            return new SfComboBox
            {
                TextSize = 14,
                TextColor = Color.Black,
                ShowClearButton = false,
                DropDownTextSize = 14,
                DropDownItemHeight = 40,
                IsEditableMode = true
            };
        }

        private SfButton CreateCatalogueButton()
        {
            // The negative right margin lets the button reach 10 units past its row's right edge.
            SfButton button = new SfButton
            {
                BackgroundColor = ButtonColor,
                Text = "Katalog",
                Margin = new Thickness(5, 5, -10, 0),
                CornerRadius = new Thickness(5)
            };
            // Both catalogue buttons share one handler, so that handler has to use the sender to
            // tell them apart.
            button.Clicked += ButtonCatalogueSelector_Clicked;
            return button;
        }

        private Entry CreateCountEntry(Color textColor)
        {
            Entry entry = new Entry
            {
                Keyboard = Xamarin.Forms.Keyboard.Numeric,
                FontAttributes = FontAttributes.Bold,
                TextColor = textColor
            };
            // TextChanged also fires when code assigns Text, not only on user input.
            entry.TextChanged += OnValueChanged;
            return entry;
        }

        #endregion

        /// <summary>
        /// Returns 0 for null, empty, non-numeric or out-of-range text, so "12" gives 12, "abc"
        /// gives 0, and "-3" gives -3 because negative numbers still parse.
        /// </summary>
        private static int ParseCount(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }
    }
}
