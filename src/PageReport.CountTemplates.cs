/*
 * Builds Xamarin.Forms data templates for the report's count columns: header templates show a
 * fixed bold, right-aligned caption, and cell templates show a right-aligned count bound to a
 * named property of each row item. The column-specific methods only pass captions, binding paths
 * and boldness to two shared factories, so layout changes there affect every column. No state is
 * kept; each template use creates fresh views.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageReport : PageBase
    {
        public PageReport()
        {
            InitializeComponent();
        }

        private static DataTemplate CreateCheckedHeaderTemplate()
        {
            return CreateHeaderTemplate("Geprüft");
        }

        private static DataTemplate CreateCheckedCellTemplate()
        {
            return CreateCountCellTemplate("count_checked", true);
        }

        private static DataTemplate CreateOkHeaderTemplate()
        {
            return CreateHeaderTemplate("i.O.");
        }

        private static DataTemplate CreateOkCellTemplate()
        {
            return CreateCountCellTemplate("count_ok", false);
        }

        private static DataTemplate CreateNotOkHeaderTemplate()
        {
            return CreateHeaderTemplate("n.i.O.");
        }

        /// <summary>
        /// The caption is captured by the lambda, so every Label this template produces shows the
        /// same text, aligned to the end to line up with the counts below it.
        /// </summary>
        private static DataTemplate CreateHeaderTemplate(string text)
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End
            });
        }

        /// <summary>
        /// The bold flag lets the checked column stand out, since only the checked cell template
        /// passes true.
        /// </summary>
        private static DataTemplate CreateCountCellTemplate(string path, bool bold)
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 0)
                };
                var label = new Label
                {
                    HeightRequest = 28,
                    Margin = new Thickness(2, 12, 0, 0),
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.End
                };
                if (bold)
                {
                    label.FontAttributes = FontAttributes.Bold;
                }
                // The path is resolved against the BindingContext the cell receives, so for
                // count_ok the label reads that property of the row item.
                label.SetBinding(Label.TextProperty, path);
                layout.Children.Add(label);
                return layout;
            });
        }
    }
}
