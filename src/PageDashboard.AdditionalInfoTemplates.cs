/*
 * Builds reusable Xamarin.Forms data templates for tabular display: two static header labels with
 * fixed German captions, and a two-line cell that binds row data by property name.
 */
using Syncfusion.SfDataGrid.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Controls;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.SfSchedule.XForms;

using Xamarin.Forms.PancakeView;
using Xamarin.Essentials;
using CYDARA.Models;
using Syncfusion.SfBusyIndicator.XForms;

namespace CYDARA
{
    public partial class PageDashboard : PageBase
    {
        /// <summary>
        /// Each call returns a new template; its factory creates a fresh bold label with tail
        /// truncation, so a long caption is cut off rather than wrapped.
        /// </summary>
        private static DataTemplate CreateAdditionalInfoHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(5, 5, 0, 0),
                Text = "Zusatzangaben",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        private static DataTemplate CreateAdditionalInfoCellTemplate()
        {
            // The factory runs for each instantiated view, so every cell gets its own StackLayout
            // and labels, and the bindings resolve against that cell's binding context.
            return new DataTemplate(() =>
            {
                var stack = new StackLayout();

                var appointmentLabel = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(5, 7, 10, 0),
                    Padding = new Thickness(0),
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                // The binding path is a property name on the row object; the label shows whatever
                // text that property converts to.
                appointmentLabel.SetBinding(Label.TextProperty, "appointmentinfo");
                stack.Children.Add(appointmentLabel);

                // The negative top margin of -5 pulls this label up under the first one, partly
                // offsetting the stack's default spacing between children.
                var itemLabel = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(5, -5, 10, 0),
                    Padding = new Thickness(0),
                    FontSize = 13,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                itemLabel.SetBinding(Label.TextProperty, "ccmiteminfo");
                stack.Children.Add(itemLabel);

                return stack;
            });
        }

        /// <summary>
        /// Same pattern as the other header, but with font size 13 and 10 units of left padding
        /// instead of 5.
        /// </summary>
        private static DataTemplate CreateDateTypeHeaderTemplate()
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(10, 0, 0, 0),
                Text = "Datum/Typ",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }
    }
}
