/*
 * Builds the schedule-info page in code: InitializeComponent stacks four cards (overview, client,
 * location, further details) in the rows of one main grid and wraps it in a ScrollView. Each
 * helper returns a view already placed with Grid attached properties, so the caller only adds it
 * to a parent's Children. Value labels start with empty text and are kept in fields so their text
 * can be set after construction, and buttons get the click handler passed in.
 */
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageCalendarScheduleInfo : PageBase
    {
        /// <summary>
        /// Title and value label pairs; the value labels are created empty and hold the data the
        /// page shows.
        /// </summary>
        private Label lblScheduleDateTitle;
        private Label lblScheduleDate;
        private Label lblScheduleDateEndTitle;
        private Label lblScheduleDateEnd;
        private Label lblJobNumberTitle;
        private Label lblJobNumber;
        private Label lblPersongroupNameTitle;
        private Label lblPersongroupName;
        private SfButton ButtonClient;
        private Label lblClient;
        private SfButton ButtonClientPerson;
        private Label lblClientPersonName;
        private SfButton ButtonLocation;
        private Label lblLocation;
        private SfButton ButtonLocationPerson;
        private Label lblLocationPersonName;
        private Grid GridDetails;
        private Label lblCCMItemInfoTitle;
        private Label lblCCMItemInfo;
        private Label lblAppointmentInfo;
        private Label lblCCMItemMoreInfoTitle;
        private Label lblCCMItemMoreInfo;

        /// <summary>
        /// Each card takes its own row, 0 to 3, of the main grid and spans all three columns, so
        /// the 140/200/star widths don't narrow the cards. Only row 0 has a fixed height of 160.
        /// Address labels use HTML text with word wrap.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Einsatzinformationen";
            NavigationPage.SetHasNavigationBar(this, true);
            Padding = new Thickness(0);

            var gridMain = new Grid { Padding = new Thickness(15) };
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(160) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Overview of the assignment
            var gridOverview = new Grid();
            gridOverview.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            gridOverview.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            gridOverview.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            gridOverview.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            gridOverview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            gridOverview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lblScheduleDateTitle = CreateLabel(0, 0, 1, true, new Thickness(10, 0, 0, 0), "Einsatzbeginn");
            lblScheduleDate = CreateLabel(0, 1, 2, true, new Thickness(4, 0, 0, 0), "");
            lblScheduleDateEndTitle = CreateLabel(1, 0, 1, false, new Thickness(10, 0, 0, 0), "Einsatzende");
            lblScheduleDateEnd = CreateLabel(1, 1, 2, false, new Thickness(4, 0, 0, 0), "");
            lblJobNumberTitle = CreateLabel(2, 0, 1, false, new Thickness(10, 0, 0, 0), "Auftragsnummer");
            lblJobNumber = CreateLabel(2, 1, 2, false, new Thickness(4, 0, 0, 0), "");
            lblPersongroupNameTitle = CreateLabel(3, 0, 1, true, new Thickness(10, 0, 0, 0), "Geplante Leistung");
            lblPersongroupName = CreateLabel(3, 1, 2, true, new Thickness(4, 0, 0, 0), "");

            gridOverview.Children.Add(lblScheduleDateTitle);
            gridOverview.Children.Add(lblScheduleDate);
            gridOverview.Children.Add(lblScheduleDateEndTitle);
            gridOverview.Children.Add(lblScheduleDateEnd);
            gridOverview.Children.Add(lblJobNumberTitle);
            gridOverview.Children.Add(lblJobNumber);
            gridOverview.Children.Add(lblPersongroupNameTitle);
            gridOverview.Children.Add(lblPersongroupName);

            gridMain.Children.Add(CreateCard(0, "Einsatzübersicht", new Thickness(5, 7, 5, 5), gridOverview));

            // Client
            var gridClient = CreateButtonGrid();

            ButtonClient = CreateButton(0, "Adresse", OnShowClient);
            lblClient = CreateLabel(0, 1, 2, true, new Thickness(4, 0, 5, 0), "");
            lblClient.LineBreakMode = LineBreakMode.WordWrap;
            lblClient.TextType = TextType.Html;
            ButtonClientPerson = CreateButton(1, "Ansprechpartner", OnShowClientPerson);
            lblClientPersonName = CreateLabel(1, 1, 2, false, new Thickness(4, 0, 5, 0), "");

            gridClient.Children.Add(ButtonClient);
            gridClient.Children.Add(lblClient);
            gridClient.Children.Add(ButtonClientPerson);
            gridClient.Children.Add(lblClientPersonName);

            gridMain.Children.Add(CreateCard(1, "Auftraggeber", new Thickness(5, 10, 5, 5), gridClient));

            // Location
            var gridLocation = CreateButtonGrid();

            ButtonLocation = CreateButton(0, "Adresse", OnShowLocation);
            lblLocation = CreateLabel(0, 1, 2, true, new Thickness(4, 0, 5, 0), "");
            lblLocation.LineBreakMode = LineBreakMode.WordWrap;
            lblLocation.TextType = TextType.Html;
            ButtonLocationPerson = CreateButton(1, "Ansprechpartner", OnShowLocationPerson);
            lblLocationPersonName = CreateLabel(1, 1, 2, false, new Thickness(4, 0, 5, 0), "");

            gridLocation.Children.Add(ButtonLocation);
            gridLocation.Children.Add(lblLocation);
            gridLocation.Children.Add(ButtonLocationPerson);
            gridLocation.Children.Add(lblLocationPersonName);

            gridMain.Children.Add(CreateCard(2, "EInsatzort", new Thickness(5, 10, 5, 5), gridLocation));

            // Further details
            GridDetails = new Grid();
            GridDetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridDetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridDetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            GridDetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lblCCMItemInfoTitle = CreateLabel(0, 0, 1, true, new Thickness(4, 0, 0, 0), "Betrifft");
            lblCCMItemInfoTitle.LineBreakMode = LineBreakMode.WordWrap;
            lblCCMItemInfo = CreateLabel(0, 1, 2, false, new Thickness(4, 0, 0, 0), "");
            lblAppointmentInfo = CreateLabel(1, 1, 2, false, new Thickness(4, 0, 0, 0), "");
            lblAppointmentInfo.LineBreakMode = LineBreakMode.WordWrap;
            lblCCMItemMoreInfoTitle = CreateLabel(1, 0, 1, true, new Thickness(4, 0, 0, 0), "");
            lblCCMItemMoreInfo = CreateLabel(2, 0, 2, false, new Thickness(4, 0, 0, 4), "Weitere Details finden Sie auf der Registerkarte 'Details'.");
            lblCCMItemMoreInfo.TextColor = Color.FromHex("#666666");
            lblCCMItemMoreInfo.LineBreakMode = LineBreakMode.WordWrap;

            GridDetails.Children.Add(lblCCMItemInfoTitle);
            GridDetails.Children.Add(lblCCMItemInfo);
            GridDetails.Children.Add(lblAppointmentInfo);
            GridDetails.Children.Add(lblCCMItemMoreInfoTitle);
            GridDetails.Children.Add(lblCCMItemMoreInfo);

            gridMain.Children.Add(CreateCard(3, "Weitere Angaben", new Thickness(5, 5, 5, 5), GridDetails));

            var scrollView = new ScrollView { Content = gridMain };
            Content = scrollView;
        }

        private static PancakeView CreateCard(int row, string title, Thickness bodyPadding, View content)
        {
            var card = new PancakeView
            {
                Margin = new Thickness(0, 0, 0, 15),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                CornerRadius = new CornerRadius(3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Border = new Border { Color = Color.FromHex("#AAAAAA"), Thickness = 1 },
                Shadow = new DropShadow { Color = Color.FromHex("#888888"), BlurRadius = 10, Offset = new Point(0, 0) }
            };
            // With a span of 3 the card covers every column of the main grid.
            Grid.SetRow(card, row);
            Grid.SetColumnSpan(card, 3);

            var header = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.FromHex("#E6E6E6"),
                Margin = new Thickness(0, 1, 0, 0),
                Padding = new Thickness(0, 0, 0, 7),
                HeightRequest = 25
            };
            header.Children.Add(new Label
            {
                TextType = TextType.Html,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                TextColor = Color.Black,
                Margin = new Thickness(10, 5, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = title
            });

            var body = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = bodyPadding
            };
            body.Children.Add(content);

            // Spacing 0 keeps header and body flush inside the rounded card.
            var stack = new StackLayout { Spacing = 0 };
            stack.Children.Add(header);
            stack.Children.Add(body);

            card.Content = stack;
            return card;
        }

        /// <summary>
        /// Row 0 holds the address button and label, row 1 the contact-person button and name, and
        /// column 0 is 150 wide for the buttons.
        /// </summary>
        private static Grid CreateButtonGrid()
        {
            var grid = new Grid
            {
                RowSpacing = 10,
                Margin = new Thickness(0, 0, 0, 5)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            return grid;
        }

        /// <summary>
        /// For example CreateLabel(2, 1, 2, ...) places the label in row 2, column 1, spanning two
        /// columns; a span of 1 or less keeps the default span.
        /// </summary>
        private static Label CreateLabel(int row, int column, int columnSpan, bool bold, Thickness margin, string text)
        {
            var label = new Label
            {
                TextColor = Color.Black,
                FontSize = 13,
                FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None,
                Margin = margin,
                Text = text
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            if (columnSpan > 1)
            {
                Grid.SetColumnSpan(label, columnSpan);
            }
            return label;
        }

        /// <summary>
        /// The button always goes in column 0, and each call adds one subscription of the given
        /// handler.
        /// </summary>
        private static SfButton CreateButton(int row, string text, EventHandler<EventArgs> clicked)
        {
            var button = new SfButton
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new Thickness(5),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                Text = text,
                Margin = new Thickness(7, 0, 10, 0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(button, row);
            Grid.SetColumn(button, 0);
            button.Clicked += clicked;
            return button;
        }
    }
}
