/*
 * Builds reusable DataTemplates for a two-column grid of numbered error descriptions. Header
 * templates show fixed, bold single-line text, and cell templates show a label bound to one path
 * of the row item. Each public property calls its factory on every access, so every read returns a
 * new DataTemplate.
 */
using Syncfusion.XForms.Buttons;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageReportPartEditErrorDetails : PageBase
    {
        #region Templates
        public static DataTemplate NumberHeaderTemplate => CreateHeaderTemplate(" Nr.");
        /// <summary>
        /// The binding paths are the lowercase property names of ErrorDetail, the grid's row type;
        /// a path that matches no property would leave the cell empty.
        /// </summary>
        public static DataTemplate NumberCellTemplate => CreateCellTemplate("cataloguenumber");
        public static DataTemplate DescriptionHeaderTemplate => CreateHeaderTemplate(" Fehlerbeschreibung");
        public static DataTemplate DescriptionCellTemplate => CreateCellTemplate("errordescription");

        /// <summary>
        /// The header label is bold, 14 pt and black, with 10 units of top padding, and it
        /// truncates at the tail so a long header stays on one line.
        /// </summary>
        private static DataTemplate CreateHeaderTemplate(string text)
        {
            return new DataTemplate(() => new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(1, 10, 0, 0),
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            });
        }

        /// <summary>
        /// The lambda runs for each realized cell, so every cell gets its own label and stacks.
        /// </summary>
        private static DataTemplate CreateCellTemplate(string bindingPath)
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HeightRequest = 18,
                    Margin = new Thickness(2, 7, 10, 0),
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Color.Black
                };
                // The string path resolves against the BindingContext that the grid gives the root
                // stack, which the label inherits.
                label.SetBinding(Label.TextProperty, bindingPath);

                var layoutPart = new StackLayout
                {
                    StyleId = "LayoutPart",
                    Orientation = StackOrientation.Horizontal
                };
                // The inner padding (5 left, 8 top) plus the label margin (2 left, 7 top) places
                // the text 7 units from the left and 15 from the top of the cell.
                layoutPart.Children.Add(new StackLayout
                {
                    Padding = new Thickness(5, 8, 5, 0),
                    Children = { label }
                });
                return layoutPart;
            });
        }
        #endregion
    }
}
