/*
 * Declares the page's mode enums: public PageModes with explicit values, and private nested
 * PickerModes, whose members take the defaults 0 and 1.
 */
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;

namespace CYDARA
{
    public partial class PageReportPartEdit : PageBase
    {
        //
        //  enums
        //
        public enum PageModes
        {
            INSERT = 0,
            /// <summary>
            /// No member is 1, so casting 1 to PageModes gives an unnamed value.
            /// </summary>
            EDIT = 2
        }
        enum PickerModes
        {
            TIMEFROM,
            TIMETO
        }
    }
}
