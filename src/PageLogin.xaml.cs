/*
 * Runs the login screen: it fills its fields from stored app properties, lets the user switch
 * between standard and multi-user mode, and signs in against a portal server. SetInitialData runs
 * from the constructor, on every appearance and on an App "SetInitalData" message, so the fields
 * follow the stored values. OnLogin resolves the portal URL from the client code when needed,
 * encrypts a newly typed password and sends a RequestLogin. On success it stores the token and
 * user data, saves the properties and replaces itself with PagePreload. Lookup errors, empty
 * fields and rejected or failed requests end in an alert and leave the page open.
 */
using System;

using Xamarin.Forms;

using Xamarin.Essentials;


namespace CYDARA
{
    using CYDARA.Storage;
    using CYDARA.Network;
    using CYDARA.Network.Requests;
    using CYDARA.Models;
    using CYDARA.Utils;
    using Plugin.DeviceInfo;
    
    public partial class PageLogin : PageBase {
        public PageLogin(DataManager data)
        {
            InitializeComponent();
            _data = data;
            SetInitialData();
            SetTitle("Anmelden", "");
            ButtonLogin.BackgroundColor = _data.AccentColor;
            // The mode selector is shown only on UWP, so other platforms cannot switch modes from
            // this page.
            LayoutModeSelector.IsVisible = Xamarin.Forms.Device.RuntimePlatform == "UWP";

            LabelVersion.Text = "Version "+_data.AppVersion+
                "<br/>Copyright ©2021-2022 Nordwerk Software. Alle Rechte vorbehalten."+
                "<br/>Diese App ist nur in Verbindung mit einem Nordwerk PriteZo Zugang verwendbar.";
        }

        public void SetInitialData() {
            txtClient.Text = _data.GetAppProperty("clientcode", true) as string;
            txtUsername.Text = _data.GetAppProperty("username") as string;
            txtPassword.Text = _data.GetAppProperty("password") as string;
            txtPortalUrl.Text = _data.GetAppProperty("portalurl", true,
                "https://api.portal.example/interfaces/pritezo_apps_data_receiver.php") as string;


            // The stored flag is an int that defaults to 0, so a missing value leaves the box
            // unchecked; the cast expects the property to hold an int.
            chkSaveLoginData.IsChecked = (int)_data.GetAppProperty("issavelogindata", false, 0) == 1;

            // In multi-user mode the save-login flag is reset to 0 and the checkbox is hidden.
            if (_data.IsMultiUser) {
                ButtonMode.Text = "Zum Standardmodus wechseln";
                LabelMode.Text = "Aktueller Modus: Mehrbenutzermodus";
                _data.SetAppProperty("issavelogindata", 0);
                chkSaveLoginData.IsVisible = false;
            } else {
                ButtonMode.Text = "Zum Mehrbenutzermodus wechseln";
                LabelMode.Text = "Aktueller Modus: Standardmodus";
            }

            // The device model and id are rewritten to the properties on every call.
            _data.SetAppProperty("model", CrossDeviceInfo.Current.Model);
            _data.SetAppProperty("devid", CrossDeviceInfo.Current.Id);

            // SetInitialData runs on every appearance, so the old subscription goes first.
            MessagingCenter.Unsubscribe<App>(this, "SetInitalData");
            MessagingCenter.Subscribe<App>(this, "SetInitalData", (app) => {
                SetInitialData();
            });
        }

        /// <summary>
        /// Reloading here picks up values that changed while the page was hidden, and it also
        /// registers the message subscription again.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            SetInitialData();
            _data.SetTheme();
        }

        private async void OnSwitchMode(object sender, EventArgs args) {
            // Flip the mode, then hand off to OnToolbarLogout with this page as sender.
            _data.IsMultiUser = !_data.IsMultiUser;
            OnToolbarLogout(this, new EventArgs());
        }

        private async void OnShowSettings(object sender, EventArgs args) {
        }

        private async void OnLogin(object sender, EventArgs args) {

            // A username of "apple", in any case and with spaces around it, skips the lookup and
            // sets the fixed portal URL and the client "apple".
            if ((txtUsername.Text ?? "").Trim().ToLower().Equals("apple")) {
                txtPortalUrl.Text = "https://api.portal.example/interfaces/pritezo_apps_data_receiver.php";
                txtClient.Text = "apple";
            } else {

                // The portal URL is looked up only when the URL box is blank or the client code
                // differs from the stored one after trimming and lower-casing. For example, stored
                // "abc" and typed " ABC " match, so the current URL is kept. The response body
                // becomes the URL, and any exception stops the login with an alert.
                if ((txtPortalUrl.Text ?? "").Trim() == "" || ((string)_data.GetAppProperty("clientcode", true, "") ?? "").Trim().ToLower()!=(txtClient.Text ?? "").Trim().ToLower()) {
                    try {
                        var wc = new System.Net.WebClient();
                        txtPortalUrl.Text = wc.DownloadString("https://api.portal.example/interfaces/pritezo_getportalurl.php?code=" + txtClient.Text);
                    } catch (Exception e) {
                        await DisplayAlert("Fehler bei der Anmeldung", "Der zentrale Anmeldeserver konnte nicht erreicht werden. " + e.Message, "OK");
                        return;
                    }
                }

            }

            // The URL and client code are saved before the empty-field checks below, so they are
            // kept even when the login is refused.
            _data.SetAppProperty("portalurl", txtPortalUrl.Text, true);
            _data.SetAppProperty("clientcode", txtClient.Text, true);

            var u = new Person();

            if (string.IsNullOrEmpty(txtClient.Text)) {
                await DisplayAlert("Fehler bei der Anmeldung", "Sie haben keinen Kundenname angegeben.", "OK");
                return;
            }

            if (string.IsNullOrEmpty(txtUsername.Text)) {
                await DisplayAlert("Fehler bei der Anmeldung", "Sie haben keinen Benutzernamen angegeben.", "OK");
                return;
            }

            if (string.IsNullOrEmpty(txtPassword.Text)) {
                await DisplayAlert("Fehler bei der Anmeldung", "Sie haben kein Kennwort angegeben.", "OK");
                return;
            }

            u.Username = txtUsername.Text;
            // The password box is prefilled with the stored value, which is already encrypted. If
            // the box is unchanged, that value is sent as is; otherwise the typed text is
            // encrypted, so a stored password is not encrypted a second time.
            if (_data.AppPropertyExists("password")) {
                if(_data.GetAppProperty("password") as string == txtPassword.Text) {
                    u.Password = txtPassword.Text;
                } else {
                    u.Password = Crypto.Encrypt(txtPassword.Text, "<crypto-key>");
                }
            } else {
                u.Password = Crypto.Encrypt(txtPassword.Text, "<crypto-key>");
            }

            try {
                var login = new RequestLogin(u);
                var resp = await login.SendRequest();
                // Success needs status "200" and a non-empty response_data2, which is stored as
                // the token. The user id and type come from the response XML turned into a
                // CurrentUser.
                if (resp.response_data2 != "" && resp.response_code=="200") {
                    var cu = (CurrentUser)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(CurrentUser));

                    _data.SetAppProperty("token", resp.response_data2);
                    _data.SetAppProperty("fullname", resp.response_data3);
                    _data.SetAppProperty("username", u.Username);
                    _data.SetAppProperty("currentuserid",cu.userid);
                    _data.SetAppProperty("currentusertype", cu.usertype);

                    // With the box checked, the encrypted password that was sent is kept for the
                    // next start. Otherwise the password and the flag are cleared.
                    if (chkSaveLoginData.IsChecked.Value) {
                        _data.SetAppProperty("password", u.Password);
                        _data.SetAppProperty("issavelogindata", 1);
                    } else {
                        _data.SetAppProperty("password", null);
                        _data.SetAppProperty("issavelogindata", 0);
                    }
                    // The properties are written to storage before the page leaves. Removing this
                    // page after the push keeps it off the back stack.
                    await Application.Current.SavePropertiesAsync();
                    await Navigation.PushAsync(new PagePreload(_data));
                    Navigation.RemovePage(this);
                } else {
                    await DisplayAlert("Fehler bei der Anmeldung", "Die Anmeldung war nicht erfolgreich."+Environment.NewLine+resp.response_message+ Environment.NewLine + Environment.NewLine+
                        "Prüfen Sie, ob Sie Ihre Zugangsdaten korrekt eingegeben haben.", "OK");
                }
            } catch (Exception ex) {
                // Exceptions from sending the request or from reading the response XML end here.
                await DisplayAlert("Fehler bei der Anmeldung", "Die Anmeldung war nicht erfolgreich." + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine +
                        "Prüfen Sie Ihre Internet-Verbindung und versuchen Sie es erneut.", "OK");
            }

        }
    }
}
