/*
 * Builds the Xamarin.Forms data templates for part columns in the report page's grid: two cell
 * templates and one header template. Both cell templates pass binding paths and truncation modes
 * to one shared helper, which stacks two small black labels. Each template wraps a factory lambda,
 * so new views are built whenever the grid asks for cell content, and the labels read their values
 * from whatever binding context the grid gives that cell.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid;

using Syncfusion.XForms.Buttons;
using SignaturePad.Forms;


namespace CYDARA
{
    // ==================================================================================
    /// <summary>Page to enter a report for job and container and display the onging jobs and containers.
    /// 
    /// </summary>
    // ==================================================================================
     public partial class PageReport : PageBase
    {
        // ==================================================================================
        /// <summary>Cell template showing the container number and the serial number of a part.</summary>
        // ==================================================================================
        private static DataTemplate CreateContainerSerialTemplate()
        {
            // The container number truncates at the tail, so its start stays visible. The serial
            // number truncates at the head, so the end of a long serial stays visible instead.
            return new DataTemplate(() => CreatePartInfoLayout("part_containernumber", LineBreakMode.TailTruncation,
                                                               "part_serialnumber", LineBreakMode.HeadTruncation));
        }

        // ==================================================================================
        /// <summary>Header template for the batch / delivery note column.</summary>
        // ==================================================================================
        private static DataTemplate CreateChargeHeaderTemplate()
        {
            // The header is a single fixed-text label with 10 units of top padding, which pushes
            // the bold text down within the header cell.
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = "Charge/LS-Nr.",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        // ==================================================================================
        /// <summary>Cell template showing the batch number and the delivery note number of a part.</summary>
        // ==================================================================================
        private static DataTemplate CreateChargeDeliveryTemplate()
        {
            // Both batch and delivery note numbers truncate at the tail, keeping their leading
            // characters visible.
            return new DataTemplate(() => CreatePartInfoLayout("part_chargenumber", LineBreakMode.TailTruncation,
                                                               "part_deliverynumber", LineBreakMode.TailTruncation));
        }

        // ==================================================================================
        /// <summary>Builds a two line layout with the values of the given binding paths.</summary>
        // ==================================================================================
        private static View CreatePartInfoLayout(string upperPath, LineBreakMode upperLineBreak,
                                                 string lowerPath, LineBreakMode lowerLineBreak)
        {
            // Both cell templates give their layout the same StyleId, so the value does not tell
            // the two columns apart.
            var layout = new StackLayout
            {
                StyleId = "LayoutPartInfo1",
                Padding = new Thickness(5, 0, 5, 0)
            };

            var upperLabel = new Label
            {
                HeightRequest = 18,
                Margin = new Thickness(2, 7, 10, 0),
                FontSize = 12,
                LineBreakMode = upperLineBreak,
                TextColor = Color.Black
            };
            // The binding has a path but no source, so it resolves against the binding context the
            // label inherits from the layout.
            upperLabel.SetBinding(Label.TextProperty, upperPath);
            layout.Children.Add(upperLabel);

            // The negative top margin of -5 pulls the second line up against the first, offsetting
            // most of the StackLayout's spacing between children.
            var lowerLabel = new Label
            {
                HeightRequest = 20,
                Margin = new Thickness(2, -5, 10, 0),
                FontSize = 12,
                LineBreakMode = lowerLineBreak,
                TextColor = Color.Black
            };
            lowerLabel.SetBinding(Label.TextProperty, lowerPath);
            layout.Children.Add(lowerLabel);

            // Each call returns new view instances, because one view cannot be placed in several
            // cells at once.
            return layout;
        }
    }
}
