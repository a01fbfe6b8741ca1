using CYDARA.Core;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageJobInfo : PageBase
	{
		public PageJobInfo ()
		{
			InitializeComponent ();

            if (Data != null)
            {
                string s = (Data[_dfnStrings] as string);
                List<string> l = s.Deserialize<List<string>>();
                // Field initializers run before the constructor body, so this assignment replaces
                // the empty collection created by the field initializer.
                s_jobinfos = new ObservableCollection<string>(l);
            }
        }

        ObservableCollection<string> s_jobinfos = new ObservableCollection<string>();


        void ButtonPartsDocuments_Clicked(object sender, EventArgs e)
        {
            // The unboxing cast needs CommandParameter to hold a Guid. It is set by the "guid"
            // binding on the button, so an item without a Guid value makes this cast throw.
            Guid guid = (Guid)((Syncfusion.XForms.Buttons.SfButton)sender).CommandParameter;

            // Navigation is pushed on the main thread, because page navigation must run on the UI
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new PageJobPartDocumentManager(guid));
            });
        }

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

        // Header view of the job parts list.
        View CreatePartsHeaderView()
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
            // This is the Guid that the click handler unboxes and passes to the document manager
            // page.
            buttonPartsDocuments.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, new Binding("guid"));

            layout.Children.Add(buttonPartsDocuments);
            return layout;
        }
    }
}
