/*
 * Styles the Syncfusion data grid with fixed grays and black for headers, borders and text. The
 * selection and caption-summary colors are derived from the running App's DataManager colors, so
 * they follow the theme colors restored at startup.
 */
using Syncfusion.Data.Extensions;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace CYDARA
{
    class DataGridStyle1 : DataGridStyle
    {
        public override Color GetHeaderBackgroundColor()
        {
            return Color.FromRgb(230, 230, 230);
        }

        public override Color GetBorderColor()
        {
            return Color.FromRgb(220, 220, 220);
        }

        public override Color GetHeaderBorderColor()
        {
            return Color.FromRgb(230, 230, 230);
        }
        public override Color GetHeaderForegroundColor()
        {
            return Color.Black;
        }

        public override Color GetSelectionBackgroundColor()
        {
            // Assumes App.Current is this App with Data already set. For example, an app bar color
            // with luminosity 0.5 ends at saturation 0.4 and luminosity 0.7, giving a lighter tint
            // behind selected rows.
            var value = ((App)App.Current).Data.AppBarColor1;

            value = value.WithSaturation(0.4);
            value = value.AddLuminosity(0.2);
            return value;
        }

        public override Color GetSelectionForegroundColor()
        {
            return Color.Black;
        }

        public override GridLinesVisibility GetGridLinesVisibility()
        {
            // Only horizontal lines are drawn between rows.
            return GridLinesVisibility.Horizontal;
        }
        public override ImageSource GetHeaderSortIndicatorUp()
        {
            // Returning null leaves the ascending sort indicator without an image.
            return null;
        }
        public override Color GetCaptionSummaryRowBackgroundColor(Syncfusion.Data.Group group)
        {
            return Color.FromHex("#f7f7f7");
        }
        public override Color GetCaptionSummaryRowForegroundColor()
        {

            // The caption summary text uses the accent color darkened by 0.1 luminosity.
            return ((App) App.Current).Data.AccentColor.AddLuminosity(-0.1);
        }
        public override Color GetStackedHeaderBackgroundColor(int rowIndex)
        {
            return Color.FromRgb(230, 230, 230);
        }
    }
}
