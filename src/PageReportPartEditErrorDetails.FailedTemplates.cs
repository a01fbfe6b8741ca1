using Xamarin.Forms;

namespace CYDARA {
    public partial class PageReportPartEditErrorDetails {
        private DataTemplate CreateReworkedOkCountTemplate() {
            return new DataTemplate(() => CreateCountLayout("countreworkedok"));
        }

        private DataTemplate CreateLockedTemplate() {
            return new DataTemplate(() => new Label {
                FontSize = 14d,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1d, 10d, 0d, 0d),
                Text = "gesperrt",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        private DataTemplate CreateFailedCountTemplate() {
            return new DataTemplate(() => CreateCountLayout("countfailed"));
        }

        private static View CreateCountLayout(string path) {
            var label = new Label {
                HeightRequest = 18d,
                Margin = new Thickness(2d, 7d, 10d, 0d),
                FontSize = 16d,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.Black
            };
            label.SetBinding(Label.TextProperty, path);

            var innerLayout = new StackLayout {
                Padding = new Thickness(5d, 8d, 5d, 0d)
            };
            innerLayout.Children.Add(label);

            var layoutPart = new StackLayout {
                StyleId = "LayoutPart",
                Orientation = StackOrientation.Horizontal
            };
            layoutPart.Children.Add(innerLayout);
            return layoutPart;
        }
    }
}
