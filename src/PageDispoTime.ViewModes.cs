/*
 * Declares a private enum, nested in the partial PageDispoTime class, with two view modes numbered
 * 0 and 1.
 */
using Plugin.DeviceInfo;
using Syncfusion.XForms.Pickers;
using Syncfusion.SfDataGrid.XForms;
using ZXing.Net.Mobile.Forms;
using ZXing;
using ZXing.Common;
using SignaturePad.Forms;
using Syncfusion.XForms.Buttons;
using SignaturePad;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageDispoTime : PageBase
    {
        private enum ViewModes
        {
            /// <summary>
            /// The values are set explicitly, so casting 0 or 1 gives these members; casting any
            /// other int gives an unnamed value.
            /// </summary>
            JobsWork = 0,
            JobsPresence = 1
        }
    }
}
