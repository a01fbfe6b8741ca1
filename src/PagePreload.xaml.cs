using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;

using CYDARA.Models;
using CYDARA.Utils;
using CYDARA.Storage;
using CYDARA.Network.Requests;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagePreload : PageBase
	{
		/// <summary>
		/// Splash page shown at start: loads the config data, applies the theme colours from it and
		/// then replaces itself with the main page.
		/// </summary>
		public PagePreload (DataManager data)
		{
			InitializeComponent ();
            _data = data;
		}

        protected async override void OnAppearing()
        {

            //App Design-Farben aktualisieren
            _data.SetTheme();

            //Konfig-Daten laden, wenn App online
            try
            {
                // Any failure here, including a non-200 response turned into
                // PriteZoAPIException, skips the colour and navigation steps below and logs out
                // instead.
                await GetConfigData();
            }
            catch (Exception) //Wenn irgendwas schief geht -> Logout
            {
                OnToolbarLogout(this, new EventArgs());
                return;
            }

            //App Design-Farben laden
            //Neu von Konfigurationen
            if (_data.ConfigData.GetValue("cydara.theme.accentcolor", "") != "")
            {
                // An empty or missing config value counts as unset and falls back to the built-in
                // colour in the else branch.
                _data.AccentColor = Xamarin.Forms.Color.FromHex(_data.ConfigData.GetValue("cydara.theme.accentcolor", ""));
            }
            else //Fallback: alte Farbe
            {
                _data.AccentColor = Xamarin.Forms.Color.FromHex("f7ae40");
            }
            // The chosen colour is stored as an app property via ToHex, so each branch writes the
            // same format.
            _data.SetAppProperty("accentcolor", _data.AccentColor.ToHex(), true);

            if(_data.ConfigData.GetValue("cydara.theme.appbarcolor1", "") != "")
            {
                _data.AppBarColor1 = Xamarin.Forms.Color.FromHex(_data.ConfigData.GetValue("cydara.theme.appbarcolor1", ""));
            }
            else
            {
                _data.AppBarColor1 = Xamarin.Forms.Color.FromHex("#ffb74d").AddLuminosity(0.15);
            }
            _data.SetAppProperty("appbarcolor1", _data.AppBarColor1.ToHex(), true);

            if (_data.ConfigData.GetValue("cydara.theme.appbarcolor2", "") != "")
            {
                _data.AppBarColor2 = Xamarin.Forms.Color.FromHex(_data.ConfigData.GetValue("cydara.theme.appbarcolor2", ""));
            }
            else
            {
                _data.AppBarColor2 = Xamarin.Forms.Color.FromHex("#fab95a");
            }
            _data.SetAppProperty("appbarcolor2", _data.AppBarColor2.ToHex(), true);

            //App Design-Farben aktualisieren
            _data.SetTheme();

            // The main page is pushed before this page is removed, so the navigation stack is
            // never empty in between.
            base.OnAppearing();

            //Startseite laden
            await Navigation.PushAsync(new PageMain(_data));

            //Page Preload aus dem Stack löschen
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Erstellt und sendet einen Request, dessen Antwort als Konfig-Datei gelesen und gecached werden soll.
        /// </summary>
        private async Task GetConfigData()
        {
            RequestGetConfigData request = new RequestGetConfigData();

            //Request senden und Rückgabe-Daten empfangen
            Response resp = await request.SendRequest();
                        
            //Wenn Abruf erfolgreich

            if (resp.response_code == "200")
            {
                //Konfigurationsdaten in Lokale Datei Cachen
                _data.ConfigData = (ConfigDataList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ConfigDataList));

                return;
            }
            else
            {
                // Convert.ToInt16 throws if response_code is not numeric or exceeds 32767, so that
                // surfaces as a different exception type.
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }
    }
}
