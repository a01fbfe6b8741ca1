/*
 * Builds the Xamarin.Forms data templates for the dashboard's time column headers and cells and
 * for the job column header. Each method returns a template whose factory lambda creates new views
 * whenever the template is instantiated. The headers are fixed bold labels, while the time cell
 * stacks a start label and an end label that are bound to the row item.
 */
using Xamarin.Forms;

namespace CYDARA
{
    public partial class PageDashboard : PageBase
    {
        private static DataTemplate CreateTimeHeaderTemplate()
        {
            // NoWrap keeps the short heading on one line instead of letting it break inside a
            // narrow column.
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(10, 5, 0, 0),
                Text = "Zeit",
                LineBreakMode = LineBreakMode.NoWrap
            });
        }

        private static DataTemplate CreateTimeCellTemplate()
        {
            // Bindings use property names as strings and resolve against each row's binding
            // context, so a misspelled name leaves the label blank rather than throwing.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var labelStart = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(10, 7, 10, 0),
                    Padding = new Thickness(0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelStart.SetBinding(Label.TextProperty, "timereadable");
                layout.Children.Add(labelStart);

                var labelEnd = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(10, -5, 10, 0),
                    Padding = new Thickness(0),
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelEnd.SetBinding(Label.TextProperty, "timeendreadable");
                layout.Children.Add(labelEnd);

                return layout;
            });
        }

        private static DataTemplate CreateJobHeaderTemplate()
        {
            // TailTruncation cuts this longer heading with an ellipsis when the column is too
            // narrow.
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Text = "Auftrag/Einsatz",
                LineBreakMode = LineBreakMode.TailTruncation,
                Padding = new Thickness(10, 5, 0, 0)
            });
        }
    }
}
