using Xamarin.Forms;
using Xamarin.Essentials;
using Syncfusion.XForms.ComboBox;
using Syncfusion.SfSchedule.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfMaps.XForms;
using CYDARA.Classes;
using CYDARA.Datahandling;

namespace CYDARA
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public  partial class PageReportPartEditErrorDetailEdit : PageBase
    {
        /// <summary>
        /// Mode the page opens in: INSERT adds a new error entry, EDIT changes one; value 1 has no
        /// name.
        /// </summary>
        public enum PageModes { INSERT = 0, EDIT = 2 };
        
    }
}
