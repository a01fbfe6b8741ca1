/*
 * Sets up the app when it is constructed. It creates the shared DataManager, restores the stored
 * accent and app bar colors, picks the first page, applies the theme and switches the culture to
 * German. Pages and grid styles reach that same DataManager through the Data property.
 */
using System.Globalization;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Storage;


namespace CYDARA
{
    public partial class App : Application
    {
        private DataManager _data;
        public DataManager Data => _data;


        public App()
        {
            InitializeComponent();


            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");


            // Each color read passes the current color's hex as its default, so an unset property
            // keeps the DataManager's initial color.
            _data = new DataManager();
            _data.AccentColor = Color.FromHex((string)_data.GetAppProperty("accentcolor", true, _data.AccentColor.ToHex()));
            _data.AppBarColor1 = Color.FromHex((string)_data.GetAppProperty("appbarcolor1", true, _data.AppBarColor1.ToHex()));
            _data.AppBarColor2 = Color.FromHex((string)_data.GetAppProperty("appbarcolor2", true, _data.AppBarColor2.ToHex()));


            VersionTracking.Track();

            // Multi-user mode always starts at login. Otherwise a non-empty stored token skips
            // login and opens the preload page.
            if(_data.IsMultiUser)
            {
                MainPage = new NavigationPage(new PageLogin(_data));
            }
            else
            {
                if ((string)_data.GetAppProperty("token", false, "") != "")
                {
                    MainPage = new NavigationPage(new PagePreload(_data));
                }
                else
                {
                    MainPage = new NavigationPage(new PageLogin(_data));
                }
            }

            // The theme is applied only after the colors are restored and the main page is set.
            _data.SetTheme();


            //Define Culture
            CultureInfo customCulture = new CultureInfo("de-DE");
            //Override the current culture information
            CultureInfo.CurrentCulture = customCulture;
        }

        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
            // Records a resume flag in Application.Properties; nothing here clears it.
            Current.Properties["isResumed"] = "1";
        }
    }
}
