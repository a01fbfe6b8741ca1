using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
	public partial class PageJobInfo : PageBase
	{
        // Item view for a job info entry: shows its description.
        View CreateDescriptionItemView()
        {
            StackLayout layoutPart = new StackLayout
            {
                StyleId = "LayoutPart",
                Orientation = StackOrientation.Vertical
            };

            Label label = new Label
            {
                HeightRequest = 38d,
                Margin = new Thickness(10d, 7d, 10d, 0d),
                FontAttributes = FontAttributes.None,
                FontSize = 12d,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap
            };
            // The binding path is case-sensitive and is resolved against each item's
            // BindingContext, so the item needs a property named exactly "description".
            label.SetBinding(Label.TextProperty, new Binding("description"));

            layoutPart.Children.Add(label);
            return layoutPart;
        }

        // Header view of the part documents column: left blank above the buttons.
        View CreatePartDocumentsHeaderView()
        {
            Label label = new Label
            {
                FontSize = 13d,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Padding = new Thickness(5d, 10d, 0d, 0d),
                Text = "",
                LineBreakMode = LineBreakMode.TailTruncation
            };
            return label;
        }

        // Item view for a job part: button that opens the part's documents.
        View CreatePartDocumentsItemView()
        {
            StackLayout layout = new StackLayout
            {
                Padding = new Thickness(8d, 3d, 8d, 3d)
            };

            Syncfusion.XForms.Buttons.SfButton buttonPartsDocuments = new Syncfusion.XForms.Buttons.SfButton
            {
                StyleId = "ButtonPartsDocuments",
                CornerRadius = new Thickness(5d),
                Margin = new Thickness(2d, 2d, 0d, 2d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Text = "Dateien",
                BackgroundColor = Color.FromRgb(247, 174, 64)
            };
            // Each generated item view gets its own button with this handler attached. The handler
            // gets the part from the button's bound parameter, not from the row position.
            buttonPartsDocuments.Clicked += ButtonPartsDocuments_Clicked;
            // This is the guid that the click handler looks up among the job's parts.
            buttonPartsDocuments.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, new Binding("guid"));

            layout.Children.Add(buttonPartsDocuments);
            return layout;
        }
    }
}
