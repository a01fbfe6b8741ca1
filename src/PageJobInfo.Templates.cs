/*
 * Builds the cell and header templates for two grid columns of a job-info page: one for number and
 * type, and one for the description. Each cell template returns a factory that makes a new
 * vertical StackLayout of labels bound to the row's item. Both header templates go through
 * CreateHeaderLabel, so the two headers look the same.
 */
using Plugin.DeviceInfo;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageJobInfo : PageBase
    {
        /// <summary>
        /// InitializeComponent loads the XAML half of this partial class, so it must run before any
        /// code touches named elements.
        /// </summary>
        public PageJobInfo()
        {
            InitializeComponent();
        }

        DataTemplate CreateNumberTypeHeaderTemplate()
        {
            // The factory runs each time a header is needed, so each header gets its own Label.
            return new DataTemplate(() => CreateHeaderLabel("Nummer/Typ"));
        }

        DataTemplate CreateNumberTypeCellTemplate()
        {
            // The lambda runs once for each cell that is made, and the labels bind to that cell's
            // binding context, which is the row item.
            return new DataTemplate(() =>
            {
                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Vertical
                };

                var labelName = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(10, 7, 10, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                // Binding paths must match the row item's property names exactly; if a path does
                // not match, the label stays empty and no exception is thrown.
                labelName.SetBinding(Label.TextProperty, "name");
                layoutPart.Children.Add(labelName);

                var labelInstructionType = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(10, -5, 10, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelInstructionType.SetBinding(Label.TextProperty, "InstructionType");
                layoutPart.Children.Add(labelInstructionType);

                return layoutPart;
            });
        }

        DataTemplate CreateDescriptionHeaderTemplate()
        {
            return new DataTemplate(() => CreateHeaderLabel("Beschreibung"));
        }

        DataTemplate CreateDescriptionCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Vertical
                };

                var labelDescription = new Label
                {
                    HeightRequest = 38,
                    Margin = new Thickness(10, 7, 10, 0),
                    FontAttributes = FontAttributes.None,
                    FontSize = 12,
                    TextColor = Color.Black,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                labelDescription.SetBinding(Label.TextProperty, "description");
                layoutPart.Children.Add(labelDescription);

                return layoutPart;
            });
        }

        /// <summary>
        /// Headers use size 13 with bold text and 10 units of left and top padding, set apart from
        /// the 12-size cell text.
        /// </summary>
        Label CreateHeaderLabel(string text)
        {
            return new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(10, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            };
        }
    }
}
