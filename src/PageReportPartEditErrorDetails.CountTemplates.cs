/*
 * Builds the reusable column pieces for the error-count table: static DataTemplates whose factory
 * lambdas create either a bold header Label or a bound count cell. Header templates carry fixed
 * text, while cell templates differ only in the property path their label binds to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageReportPartEditErrorDetails : PageBase
    {
        /// <summary>
        /// Being static, each template is shared by every page instance, but its lambda runs per
        /// instantiation, so each header gets its own Label.
        /// </summary>
        private static readonly DataTemplate NotOkHeaderTemplate = new DataTemplate(() => CreateErrorHeaderLabel("n.i.O."));

        private static readonly DataTemplate NotOkCellTemplate = new DataTemplate(() => CreateErrorCountCell("countnotok"));

        private static readonly DataTemplate ReworkedHeaderTemplate = new DataTemplate(() => CreateErrorHeaderLabel("nachgearbeitet"));

        private static readonly DataTemplate ReworkedCellTemplate = new DataTemplate(() => CreateErrorCountCell("countreworked"));

        private static readonly DataTemplate OkAfterReworkHeaderTemplate = new DataTemplate(() => CreateErrorHeaderLabel("i.O. n. Nacharbeit"));

        /// <summary>
        /// Long header text ends in an ellipsis instead of wrapping.
        /// </summary>
        private static Label CreateErrorHeaderLabel(string text)
        {
            return new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            };
        }

        private static StackLayout CreateErrorCountCell(string path)
        {
            var label = new Label
            {
                HeightRequest = 18,
                Margin = new Thickness(2, 7, 10, 0),
                FontSize = 16,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.Black
            };
            // The path resolves against the BindingContext the generated cell inherits, so that
            // object needs a property with this name.
            label.SetBinding(Label.TextProperty, path);

            var inner = new StackLayout
            {
                Padding = new Thickness(5, 8, 5, 0)
            };
            inner.Children.Add(label);

            var layoutPart = new StackLayout
            {
                StyleId = "LayoutPart",
                Orientation = StackOrientation.Horizontal
            };
            layoutPart.Children.Add(inner);
            return layoutPart;
        }
    }
}
