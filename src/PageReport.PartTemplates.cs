/*
 * Builds the header and cell templates for the part and serial-number columns of the report page.
 * Each factory returns a DataTemplate whose lambda creates fresh controls every time a view is
 * made, so no control is shared between cells. Cell controls take their values through string
 * bindings on the row's binding context, so column content depends on those property names
 * existing on the row object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;


using Xamarin.Forms;


namespace CYDARA
{
    /// <summary>
    /// Report page.
    /// Main page. Contains all user actions.
    /// </summary>
    public partial class PageReport : PageBase
    {
        /// <summary>
        /// Header template of the part column.
        /// </summary>
        private static DataTemplate CreatePartHeaderTemplate()
        {
            // Header text is fixed; tail truncation keeps a narrow column from wrapping the title
            // onto a second line.
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(8, 10, 0, 0),
                Text = " Werkteil",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }


        /// <summary>
        /// Cell template of the part column: status colour, shift and both part numbers.
        /// </summary>
        private static DataTemplate CreatePartCellTemplate()
        {
            // The lambda runs once per created cell view, so each row gets its own box and labels.
            return new DataTemplate(() =>
            {
                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Horizontal
                };

                // A fixed 10 by 20 colour strip; its width and height do not follow the row
                // content.
                var boxStatus = new BoxView
                {
                    Margin = new Thickness(5, 6, 0, 6),
                    WidthRequest = 10,
                    HeightRequest = 20
                };
                // Binding paths are plain strings resolved at run time, so a misspelled or
                // differently cased name compiles fine and leaves the box with its default colour.
                boxStatus.SetBinding(VisualElement.BackgroundColorProperty, "partstatuscolor");
                layoutPart.Children.Add(boxStatus);

                var labelShift = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 0, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelShift.SetBinding(Label.TextProperty, "ShiftNameShort");
                layoutPart.Children.Add(labelShift);

                // Uses the default vertical orientation, so the two part numbers stack inside the
                // horizontal row.
                var layoutNumbers = new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 0)
                };

                var labelNumber1 = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 10, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelNumber1.SetBinding(Label.TextProperty, "partnumber1");
                layoutNumbers.Children.Add(labelNumber1);

                // The negative top margin of -5 pulls the second number up under the first,
                // keeping both lines within the row height.
                var labelNumber2 = new Label
                {
                    HeightRequest = 20,
                    Margin = new Thickness(2, -5, 10, 0),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                labelNumber2.SetBinding(Label.TextProperty, "partnumber2");
                layoutNumbers.Children.Add(labelNumber2);

                layoutPart.Children.Add(layoutNumbers);
                // The horizontal layout is the root view of the cell.
                return layoutPart;
            });
        }


        /// <summary>
        /// Header template of the serial number column.
        /// </summary>
        private static DataTemplate CreateSerialHeaderTemplate()
        {
            // Left padding of 1 rather than the part header's 8 keeps this longer title within the
            // column.
            return new DataTemplate(() => new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = "HU-Nr./Serien-Nr.",
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }
    }
}
