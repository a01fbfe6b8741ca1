/*
 * Defines three static factories that each return a DataTemplate whose lambda builds fresh views
 * every time the template is realized, so no view instances are shared between items. The job and
 * person-group templates stack a bold, tail-truncated label over a plain one, and both labels take
 * their text through string binding paths resolved against the item's BindingContext. The service
 * header template returns a single label with fixed text and no binding.
 */
using Syncfusion.SfDataGrid.XForms;
using SyncDataGrid = Syncfusion.SfDataGrid.XForms.SfDataGrid;
using Xamarin.Forms;

using CYDARA.Models;
using Syncfusion.Buttons.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using ZXing.Mobile;
using Xamarin.Forms.Xaml;
using CYDARA.Controls;

namespace CYDARA {
    public partial class PageDashboard : PageBase {

        private static DataTemplate CreateJobTemplate() {

            // The lambda runs once per realized item, so every label created here belongs to a
            // single item.
            return new DataTemplate(() => {

                StackLayout stackLayout = new StackLayout();

                Label titleLabel = new Label {
                    HeightRequest = 18.0,
                    Margin = new Thickness(10.0, 7.0, 10.0, 0.0),
                    Padding = new Thickness(0.0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13.0,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                // Binding paths are plain strings checked only at runtime; a misspelled or missing
                // property leaves the label blank instead of failing the build.
                titleLabel.SetBinding(Label.TextProperty, "JobNumberAndTitle");
                stackLayout.Children.Add(titleLabel);

                // The -5 top margin pulls this line up under the title. With StackLayout's default
                // 6 spacing, the gap after the 18-high title is 6 - 5 = 1.
                Label addressLabel = new Label {
                    HeightRequest = 20.0,
                    Margin = new Thickness(10.0, -5.0, 10.0, 0.0),
                    Padding = new Thickness(0.0),
                    FontSize = 13.0,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                addressLabel.SetBinding(Label.TextProperty, "LocationAddressLine");
                stackLayout.Children.Add(addressLabel);

                return stackLayout;
            });
        }

        private static DataTemplate CreateServiceHeaderTemplate() {

            return new DataTemplate(() => {

                // Text is fixed rather than bound, so every header built from this template shows
                // the same caption.
                Label headerLabel = new Label {
                    FontSize = 13.0,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    Padding = new Thickness(5.0, 5.0, 0.0, 0.0),
                    Text = "Leistung",
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                return headerLabel;
            });
        }

        private static DataTemplate CreatePersonGroupTemplate() {

            return new DataTemplate(() => {

                StackLayout stackLayout = new StackLayout();

                Label nameLabel = new Label {
                    HeightRequest = 18.0,
                    Margin = new Thickness(5.0, 7.0, 10.0, 0.0),
                    Padding = new Thickness(0.0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13.0,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                nameLabel.SetBinding(Label.TextProperty, "PersongroupNameWorkName");
                stackLayout.Children.Add(nameLabel);

                // Same stacking as the job template's second line, but with a left margin of 5
                // instead of 10, so it lines up with the name label above.
                Label itemLabel = new Label {
                    HeightRequest = 20.0,
                    Margin = new Thickness(5.0, -5.0, 10.0, 0.0),
                    Padding = new Thickness(0.0),
                    FontSize = 13.0,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                itemLabel.SetBinding(Label.TextProperty, "ccmitemname");
                stackLayout.Children.Add(itemLabel);

                return stackLayout;
            });
        }
    }
}
