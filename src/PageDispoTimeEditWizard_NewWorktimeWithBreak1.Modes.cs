/*
 * Declares the page's single insert mode and private identifiers for two from/to time-picker
 * pairs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    public partial class PageDispoTimeEditWizard_NewWorktimeWithBreak1 : PageBase
    {
        public enum PageModes { INSERT_WIZARD_WORKTIME = 0 }
        private enum PickerModes { TIMEFROM, TIMETO, TIMEFROM2, TIMETO2 }
    }
}
