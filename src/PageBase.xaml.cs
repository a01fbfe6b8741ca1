/*
 * Shared base for the app's content pages: it holds a DataManager, a title label and a reload
 * cycle. OnAppearing reloads through ResetView and then UpdateView when a derived page asked for
 * it or the app has just resumed, and derived pages override UpdateView to fetch their data.
 * HandleError and CheckLastResponse turn API failures into German alerts, and a 401 leads into
 * OnToolbarLogout. That logout clears the stored token and password and leaves the login page as
 * the only page in the navigation stack.
 */
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageBase : ContentPage, ITitle
    {

        //global var
        protected DataManager _data;
        /// <summary>
        /// When true, the next OnAppearing reloads the view; ResetView arms it and OnAppearing
        /// clears it after UpdateView.
        /// </summary>
        protected bool _isLoadOnAppearing = false;
        public PageBase()
        {
            InitializeComponent();
        }
        public DataManager DataManager { get { return _data; } }

        //TOOLBAR BUTTONS
        protected async void OnToolbarLogout(object sender, EventArgs e)
        {
            RequestLogout request = new RequestLogout();
            // The server logout is attempted but any error is swallowed, so the local logout below
            // still runs when the request fails.
            try
            {
                await request.SendRequest();
            }
            catch
            {
            }

            // Both values are cleared in DataManager before the login page is built from it.
            _data.SetAppProperty("token", null);
            _data.SetAppProperty("password", null);

            PageLogin pl = new PageLogin(_data);
            NavigationPage.SetHasBackButton(pl, false);
            // An empty title is broadcast to subscribers of "settitle" that listen for ITitle
            // senders.
            MessagingCenter.Send<ITitle, string>(this, "settitle", "");
            // The login page is pushed first and then every other page is removed, so it stays
            // as the only page.
            await Navigation.PushAsync(pl);
            var existingPages = Navigation.NavigationStack.Where(p => p != pl).ToList();
            foreach (var page in existingPages)
            {
                Navigation.RemovePage(page);
            }
        }

        //API EXCEPTION HANDLER
        protected async Task<bool> HandleError(Exception e)
        {
            // Only the exact type PriteZoAPIException is matched here; a subclass of it falls
            // to the generic branch and shows no response code.
            if (e.GetType() == typeof(PriteZoAPIException))
            {
                // Every branch ends in an alert and returns false, and a 401 also logs out once
                // the alert is dismissed.
                var code = ((PriteZoAPIException)e).ResponseCode;
                switch (code)
                {
                    case 401:
                        await Device.InvokeOnMainThreadAsync(async () => {
                            await DisplayAlert("Ihre Sitzung ist abgelaufen", "Sie müssen sich erneut anmelden, um fortzufahren", "OK");
                            OnToolbarLogout(null, null);
                        });
                        return false;
                    default:
                        await Device.InvokeOnMainThreadAsync(async () => {
                            string d = e.Message;
                            // Example: message "Not found" with code 404 is shown as "Not found
                            // (404)".
                            d += " (" + ((PriteZoAPIException)e).ResponseCode.ToString() + ")";
                            await DisplayAlert("Fehler", d, "OK");
                        });
                        return false;
                }
            }
            else
            {
                await Device.InvokeOnMainThreadAsync(async () => {
                    await DisplayAlert("Fehler", e.Message, "OK");
                });
                return false;
            }
        }
        protected async Task<bool> CheckLastResponse()
        {
            // Only the string "401" is acted on; any other value, including null, falls through to
            // return true.
            string rc = _data.GetAppProperty("lastresponsecode") as string;
            switch (rc)
            {
                case "401":
                    // With a 401, false is returned only when issavelogindata is 1; otherwise true
                    // lets the caller continue.
                    if ((int)_data.GetAppProperty("issavelogindata") == 1)
                    {
                        await Task.Run(() => {
                            Device.InvokeOnMainThreadAsync(async () => {
                                await DisplayAlert("Ihre Sitzung ist abgelaufen", "Sie müssen sich erneut anmelden, um fortzufahren", "OK");
                                OnToolbarLogout(null, null);
                            });
                        });
                        return false;
                    }
                    else
                        return true;
            }
            return true;
        }

        //TITLE SETTER/GETTER
        protected string pageTitle = "";
        public void SetTitle(string title, string prefix = "")
        {
            // Example: title "Liste" with prefix "Kunden" becomes "Kunden - Liste" on Android,
            // while iOS keeps just "Liste".
            if (Device.RuntimePlatform != Device.iOS && prefix != "") title = prefix + " - " + title;
            pageTitle = title;
            if (_data != null)
            {
                // The " (offline)" suffix goes only on the label, so GetTitle returns the title
                // without it.
                LabelTitle.Text = pageTitle + (_data.IsOffline ? " (offline)" : "");
            }
            else
            {
                LabelTitle.Text = pageTitle;
            }
        }
        public string GetTitle()
        {
            return pageTitle;
        }

        public virtual void ContentUpdate()
        {

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            bool isResumed = false;
            // resumeflag
            if (Application.Current.Properties.ContainsKey("isResumed"))
            {
                // The flag is set back to "0" once read, so only the first page to appear after a
                // resume reloads for it.
                isResumed = Application.Current.Properties["isResumed"].ToString() == "1";
                if (isResumed)
                    Application.Current.Properties["isResumed"] = "0";
            }
            if (_isLoadOnAppearing || isResumed)
            {
                ResetView();
                await UpdateView();
                // Cleared after the update because ResetView with its default argument has just
                // set it to true.
                _isLoadOnAppearing = false;
            }
        }

        public virtual async Task OnAppearingManual()
        {
            // Passing true clears _isLoadOnAppearing, so the next OnAppearing does not reload a
            // second time.
            ResetView(true);
            await UpdateView();
        }

        public virtual async Task UpdateView()
        {
            //data update handled by virtual overrides
            await Task.CompletedTask;
        }

        public virtual void ResetView(bool isManual = false)
        {
            // A normal reset arms a reload for the next appearance, and a manual reset disarms it.
            _isLoadOnAppearing = !isManual;
        }
        public virtual void ShowLoading()
        {
        }
        public virtual void HideLoading()
        {
        }
    }
}
