/*
 * Adds a private three-value enum to this partial page class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA {
    public partial class PageDispoTimeEdit : PageBase {
        #region Members
        private enum PickerModes {
            /// <summary>
            /// TIMEFROM comes first, so default(PickerModes) is TIMEFROM.
            /// </summary>
            TIMEFROM, TIMETO, TIMEBREAK
        }
        #endregion Members
    }
}
