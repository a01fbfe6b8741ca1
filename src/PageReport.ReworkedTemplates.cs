/*
 * Supplies data templates for count columns. Each header shows a fixed caption in a bold,
 * right-aligned label, and each cell binds a right-aligned label's text to a named property of its
 * binding context. The five properties only choose a path or caption and pass it to the two static
 * factories.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Buttons.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using CYDARA;
using SignaturePad.Forms;
using Plugin.DeviceInfo;
using Xamarin.Essentials;

namespace CYDARA
{
    public partial class PageReport : PageBase
    {
        /// <summary>
        /// Expression-bodied, so every read builds a new DataTemplate rather than returning a
        /// shared one.
        /// </summary>
        private DataTemplate NotOkCellTemplate => CreateCountCellTemplate("count_notok");

        private DataTemplate ReworkedHeaderTemplate => CreateCountHeaderTemplate("nachg.");

        private DataTemplate ReworkedCellTemplate => CreateCountCellTemplate("count_reworked");

        private DataTemplate ReworkedOkHeaderTemplate => CreateCountHeaderTemplate("nachg. i.O.");

        private DataTemplate ReworkedOkCellTemplate => CreateCountCellTemplate("count_reworked_ok");

        private static DataTemplate CreateCountCellTemplate(string bindingPath)
        {
            // The lambda runs each time content is created from the template, so each cell gets
            // its own layout and label.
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
                // The path string is resolved against the cell's BindingContext only at runtime,
                // so the compiler cannot catch a misspelled path.
                label.SetBinding(Label.TextProperty, bindingPath);

                layout.Children.Add(label);
                return layout;
            });
        }

        private static DataTemplate CreateCountHeaderTemplate(string text)
        {
            // The caption is a fixed Text value with no binding, so it does not change with the
            // data.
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
    }
}
