/*
 * Builds the app's main tab container, picks which tabs to show from the "cydara.pageconfig"
 * setting, and keeps a mode button in the header in step with the storage layer's offline flag and
 * the device's network state. The constructor fills the tabs, styles the tab bar for each platform
 * and starts a three-second timer that refreshes the button. Each tab switch calls the new page's
 * manual refresh. The click handler uses the button's StyleId, written by UpdateButtonOffline, to
 * decide whether it may switch between online and offline mode through OfflineModeController.
 */
using CYDARA.Utils;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PageMain : TabbedPage, ITitle
    {
        /// <summary>
        /// Shared data manager, handed to every child page so all tabs read the same configuration
        /// and mode state.
        /// </summary>
        protected CYDARA.Storage.DataManager _data;
        public PageMain (CYDARA.Storage.DataManager data)
        {
            _data = data;
            InitializeComponent ();

            if (Device.RuntimePlatform == Device.Android)
            {
                // The page list is built from a lowercased, trimmed config string. DispoTime needs
                // its whole ';'-separated token, as the Start tab's time recording does; the other
                // tabs are enabled by a plain substring match. If the config is empty, only Start
                // and Profil are shown. Tab order is always fixed here, whatever order the config
                // lists the pages in.
                var config = ";" + _data.ConfigData.GetValue("cydara.pageconfig", "").Trim().ToLower() + ";";
                Children.Clear();
                Children.Add(new PageDashboard(_data) { Title = "Start", IconImageSource = "newspaper.png" });
                if (config.Contains(";dispotime;")) Children.Add(new PageDispoTime(_data) { Title = "DispoTime", IconImageSource = "timecheck.png" });
                if (config.Contains("reports")) Children.Add(new PageJobs(_data) { Title = "Aufträge", IconImageSource = "report.png" });
                if (config.Contains("calendar")) Children.Add(new PageCalendar(_data) { Title = "Kalender", IconImageSource = "calendar.png" });
                if (config.Contains("contacts")) Children.Add(new PageContacts(_data) { Title = "Kontakte", IconImageSource = "contacts.png" });
                if (config.Contains("awaytimes")) Children.Add(new PageAwaytimes(_data) { Title = "Fehlzeiten", IconImageSource = "umbrella.png" });
                Children.Add(new PageProfile(_data) { Title = "Profil", IconImageSource = "chartgantt.png" });
            }
            else
            {
                // Non-Android platforms get the same tab choice and order as Android, but use the
                // icon files with the "16" suffix.
                var config = ";" + _data.ConfigData.GetValue("cydara.pageconfig", "").Trim().ToLower() + ";";
                Children.Clear();
                Children.Add(new PageDashboard(_data) { Title = "Start", IconImageSource = "newspaper16.png" });
                if (config.Contains(";dispotime;")) Children.Add(new PageDispoTime(_data) { Title = "DispoTime", IconImageSource = "timecheck16.png" });
                if (config.Contains("reports")) Children.Add(new PageJobs(_data) { Title = "Aufträge", IconImageSource = "report16.png" });
                if (config.Contains("calendar")) Children.Add(new PageCalendar(_data) { Title = "Kalender", IconImageSource = "calendar16.png" });
                if (config.Contains("contacts")) Children.Add(new PageContacts(_data) { Title = "Kontakte", IconImageSource = "contacts16.png" });
                if (config.Contains("awaytimes")) Children.Add(new PageAwaytimes(_data) { Title = "Fehlzeiten", IconImageSource = "umbrella16.png" });
                Children.Add(new PageProfile(_data) { Title = "Profil", IconImageSource = "chartgantt16.png" });
            }

            // Only iOS and Android colour the tab bar. Other platforms drop every tab icon and
            // send the app's full name as the window title over MessagingCenter.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                this.BarBackgroundColor = Color.FromHex("#eee");
                this.SelectedTabColor = _data.AccentColor;
                this.UnselectedTabColor = Color.FromHex("#000");
            }
            else
            {
                foreach (var c in Children)
                {
                    c.IconImageSource = null;
                }
                MessagingCenter.Send<ITitle, String>(this, "settitle", _data.GetAppProperty("fullname") as String);
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // With more than five tabs on iOS, each tab from the fifth onward gets a 40-unit
                // top margin. For example, seven tabs means indexes 4, 5 and 6 are shifted. The
                // cast assumes each of those pages derives from PageBase.
                if (this.Children.Count > 5)
                {
                    for(int c = 0; c < this.Children.Count; c++)
                    {
                        if (c > 3)
                        {
                            ((PageBase)this.Children[c]).Content.Margin = new Thickness(0, 40, 0, 0);
                        }
                    }
                }


            }

            this.LabelTitle.Text = "DispoCalc Mobile";
            // The header shows the current tab's title, except on the Start tab or when no tab is
            // selected, where the fixed app name is shown.
            this.CurrentPageChanged += (s, e) => {
                if (this.CurrentPage != null && !(this.CurrentPage is PageDashboard))
                {
                    this.LabelTitle.Text = this.CurrentPage.Title;
                } else
                {
                    this.LabelTitle.Text = "DispoCalc Mobile";
                }
            };
            // The first call sets the button right away. The timer callback returns true, so it
            // runs again every three seconds for as long as the app runs.
            UpdateButtonOffline();
            Device.StartTimer(TimeSpan.FromSeconds(3), () => {
                UpdateButtonOffline();
                return true;
            });
        }
        /// <summary>
        /// Every tab type except PageProfile is refreshed through OnAppearingManual when it becomes
        /// the current page. The method is async void, so callers do not wait for that refresh to
        /// finish.
        /// </summary>
        protected override async void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            if (CurrentPage is PageDashboard)
            {
                await ((PageDashboard)CurrentPage).OnAppearingManual();
            }
            if (CurrentPage is PageDispoTime)
            {
                await ((PageDispoTime)CurrentPage).OnAppearingManual();
            }
            if (CurrentPage is PageJobs)
            {
                await ((PageJobs)CurrentPage).OnAppearingManual();
            }
            if (CurrentPage is PageCalendar)
            {
                await ((PageCalendar)CurrentPage).OnAppearingManual();
            }
            if (CurrentPage is PageContacts)
            {
                await ((PageContacts)CurrentPage).OnAppearingManual();
            }
            if (CurrentPage is PageAwaytimes)
            {
                await ((PageAwaytimes)CurrentPage).OnAppearingManual();
            }
        }

        private async void ButtonOffline_Clicked(object sender, EventArgs e)
        {
            // A StyleId of "offline" means the last refresh found no internet access outside
            // offline mode. Offline mode can't be turned on then, so the click only shows an
            // alert.
            if (this.ButtonOffline.StyleId == "offline")
            {
                await DisplayAlert("Der Offline-Modus kann nicht aktiviert werden", "Aktuell sind Sie nicht mit dem Internet verbunden. Um den Offline-Modus zu aktivieren, müssen Sie während der Aktivierung mit dem Internet verbunden sein.", "OK");
                return;
            }
            if (!_data.IsOffline)
            {
                try
                {
                    ((PageBase)this.CurrentPage).ShowLoading();
                    // The button is disabled while the mode changes. UpdateButtonOffline does
                    // nothing on a disabled button, so the timer can't overwrite the "switching"
                    // text midway.
                    this.ButtonOffline.IsEnabled = false;
                    this.ButtonOffline.TextColor = Color.Gray;
                    this.ButtonOffline.Text = "Modus wird gewechselt...";
                    await CYDARA.Storage.OfflineModeController.SetOfflineMode();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Fehler beim Aktivieren des Offline-Modus", ex.Message, "OK");
                }
                finally
                {
                    // The button is enabled again before UpdateButtonOffline runs; otherwise the
                    // refresh would skip and leave the "switching" text in place. The finally
                    // block runs on success and on failure, so the page content is reloaded and
                    // the loading indicator is hidden either way.
                    this.ButtonOffline.IsEnabled = true;
                    UpdateButtonOffline();
                    ((PageBase)this.CurrentPage).ContentUpdate();
                    this.ButtonOffline.TextColor = Color.Black;
                    ((PageBase)this.CurrentPage).HideLoading();
                }
            } else
            {
                try
                {
                    ((PageBase)this.CurrentPage).ShowLoading();
                    this.ButtonOffline.IsEnabled = false;
                    this.ButtonOffline.TextColor = Color.Gray;
                    this.ButtonOffline.Text = "Modus wird gewechselt...";
                    await CYDARA.Storage.OfflineModeController.SetOnlineMode();
                }
                catch (CYDARA.Storage.FileOperationException ex)
                {
                    var info = "Während der Aktivierung des Online-Modus ist ein Fehler aufgetreten. Die offline gespeicherten Daten konnten nicht gelesen werden.";
                    info = info + "\n\nDie App wechselt in den Online-Modus, die von Ihnen offline erfassten Daten sind jedoch möglicherweise unvollständig. Prüfen Sie daher, ob ggf. Daten nacherfasst werden müssen.";
                    info = info + "\n\n" + "Details zu diesem Fehler: " + ex.Details;
                    await DisplayAlert("Fehler während des Aktivierens des Online-Modus", info, "OK");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Fehler beim Aktivieren des Online-Modus", ex.Message, "OK");
                }
                finally
                {
                    this.ButtonOffline.IsEnabled = true;
                    UpdateButtonOffline();
                    ((PageBase)this.CurrentPage).ContentUpdate();
                    this.ButtonOffline.TextColor = Color.Black;
                    ((PageBase)this.CurrentPage).HideLoading();
                }
            }
        }

        /// <summary>
        /// Works out one of three modes: "offlinemode" when the data manager is offline, otherwise
        /// "online" or "offline" from Connectivity.NetworkAccess. Any access level other than full
        /// Internet counts as "offline". The method then sets the button text and colour to match.
        /// </summary>
        private void UpdateButtonOffline()
        {
            if (this.ButtonOffline.IsEnabled)
            {
                string mode = "unknown";
                if (_data.IsOffline)
                {
                    mode = "offlinemode";
                }
                else
                {
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        mode = "online";
                    }
                    else
                    {
                        mode = "offline";
                    }
                }
                if (mode == "offlinemode")
                {
                    this.ButtonOffline.Text = "Offline-Modus";
                    // Offline mode uses the same green as online, lightened by 0.2 and set to
                    // saturation 0.7, so the two states look different.
                    this.ButtonOffline.BackgroundColor = Color.FromHex("#8d8").AddLuminosity(0.2).WithSaturation(0.7);
                }
                else if (mode == "online")
                {
                    this.ButtonOffline.Text = "Online";
                    this.ButtonOffline.BackgroundColor = Color.FromHex("#8d8");
                }
                else
                {
                    this.ButtonOffline.Text = "Offline (kein Netz)";
                    this.ButtonOffline.BackgroundColor = Color.FromHex("#d88");
                }
                // The mode string is kept in StyleId because ButtonOffline_Clicked reads it back
                // to refuse activation while there is no network.
                this.ButtonOffline.StyleId = mode;
            }
        }
    }
}
