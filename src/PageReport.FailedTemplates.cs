/*
 * Builds two DataTemplate factories for the report page: a bold, right-aligned header with fixed
 * text, and a cell showing a bound failure count. Each lambda runs once per view that a template
 * creates, so every header or cell gets its own Label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CYDARA
{
    public partial class PageReport : PageBase
    {
        private DataTemplate CreateLockedHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 10, 0),
                Text = "gesperrt ",
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End
            });
        }

        private DataTemplate CreateFailedCountCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HeightRequest = 28,
                    Margin = new Thickness(2, 12, 10, 0),
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.End
                };
                // Reads "count_failed" from whatever item becomes the cell's BindingContext; a
                // missing property leaves the label empty.
                label.SetBinding(Label.TextProperty, "count_failed");

                // The StackLayout adds 5 units of horizontal padding on top of the label's own
                // margin.
                return new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 0),
                    Children = { label }
                };
            });
        }
    }
}
