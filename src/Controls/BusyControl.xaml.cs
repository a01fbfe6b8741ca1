/*
 * Code-behind for a Grid-based control whose layout comes from compiled XAML; the constructor only
 * loads that markup.
 */
using Syncfusion.SfBusyIndicator.XForms;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyControl : Grid
    {
        public BusyControl()
        {
            InitializeComponent();
        }
    }
}
