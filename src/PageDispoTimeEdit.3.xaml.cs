using CYDARA.Services;
using CYDARA.Services.DispoTime;
using CYDARA.Services.Entities;
using CYDARA.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDispoTimeEdit : PageBase {
        #region Members
        /// <summary>
        /// Modes the page can open in; STOP4START stops running timing before a new start, STOPALL
        /// stops every running one.
        /// </summary>
        public enum PageModes {
            INSERT, START, STOP, STOP4START, STOPALL, EDIT
        }
        /// <summary>
        /// Selects which time value the shared picker edits.
        /// </summary>
        private enum PickerModes {
            TIMEFROM, TIMETO, TIMEBREAK
        }
        #endregion Members
    }
}
