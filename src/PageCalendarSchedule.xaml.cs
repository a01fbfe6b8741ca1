/*
 * Shows one job in two tabs, an overview and a details page, each built from the same DataManager
 * and Job. On iOS and Android the tab bar gets fixed colours; on other platforms the tab icons are
 * removed instead. The DataManager is exposed read-only.
 */
using CYDARA.Models;
using CYDARA.Storage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCalendarSchedule : TabbedPage
    {
        /// <summary>
        /// Both child pages receive this same instance, and the DataManager property returns it.
        /// </summary>
        protected DataManager _data;
        protected Job _job;

        public PageCalendarSchedule(DataManager data, Job job)
        {
            _data = data;
            _job = job;

            InitializeComponent();
            BarBackgroundColor = Color.Transparent;
            BarTextColor = Color.Black;

            // add each of the detail pages with a TITLE
            Children.Add(new PageCalendarScheduleInfo(data, job)
            {
                Title = "Übersicht"
            });
            // Tabs appear in the order they are added, so the overview tab comes first.
            Children.Add(new PageCalendarScheduleDetails(data, job)
            {
                Title = "Details"
            });
            
            // Here the transparent bar background set above is replaced by light grey; other
            // platforms keep it transparent.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                // set the tab bar and tab text colors
                this.BarBackgroundColor = Color.FromHex("#eee");
                this.SelectedTabColor = Color.FromHex("#e39c32");
                this.UnselectedTabColor = Color.FromHex("#000");
            }
            else
            {
                // remove the tab icons
                for (int i = 0; i < Children.Count; i++)
                {
                    // This runs after both pages are added, so it clears the icon on both tabs.
                    Children[i].IconImageSource = null;
                }
            }
        }

        public DataManager DataManager
        {
            get { return _data; }
        }
    }
}
