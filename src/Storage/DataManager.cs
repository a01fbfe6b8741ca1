/*
 * Holds app-wide state: working dates, multi-user and offline flags, theme colours, the current
 * dispo selection and config data. Flags live in Application.Current.Properties, so their values
 * outlive a DataManager instance. The constructor sets the dates, treating times before 04:00 as
 * belonging to the previous day, and in offline mode it replaces them with the stored offline
 * date. The app-property helpers prefix keys with a per-instance GUID in multi-user mode, so each
 * instance sees only its own values unless useGlobal is set.
 */
using System;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using CYDARA.Models;
using Xamarin.Essentials;
using CYDARA.Anwendungs_Infrastruktur.Utils;

namespace CYDARA.Storage
{
    public class DataManager
    {

        public String AppVersion { get; set; } = "Versionsinformationen nicht verfügbar";

        // Datum, mit dem gearbeitet wird. Ausnahmen:
        // CalendarDate ist für die Kalender-Anzeige, SelectedDate ist für das Datenbank-Laden etc.
        public System.DateTime CurrentDate { get; set; }

        // Das in der Oberfläche im DatePicker angezeigte Datum
        public System.DateTime SelectedDate { get; set; }
        public System.DateTime CalendarDate { get; set; }
        public bool IsMultiUser
        {
            get
            {
                if (Application.Current.Properties.ContainsKey("ismultiuser"))
                {
                    // Stored as 1 or 0. The cast requires the stored value to be a boxed int.
                    return ((int)Application.Current.Properties["ismultiuser"] == 1) ? true : false;
                }
                else
                    return false;
            }
            set
            {
                Application.Current.Properties["ismultiuser"] = value ? 1 : 0;

            }
        }

        #region Multiuser

        private String multiUserSessionID = "";

        /// <summary>
        /// The GUID is created lazily on first use and is kept only in this instance, so a new
        /// DataManager uses a new prefix and does not find keys prefixed by an earlier instance.
        /// </summary>
        private String MultiUserSessionID
        {
            get
            {
                if (multiUserSessionID == "")
                {
                    multiUserSessionID = Guid.NewGuid().ToString();
                }
                return multiUserSessionID;
            }
        }


        #endregion Multiuser

        #region Offline-Data

        // Die globale Einstellung
        public bool IsOffline
        {
            get
            {
                if (Application.Current.Properties.ContainsKey("offline_enabled"))
                {
                    // Unlike IsMultiUser, the value is read through ToString and int.Parse, so any
                    // stored value whose text is "1" counts as on.
                    return (int.Parse(Application.Current.Properties["offline_enabled"].ToString()) == 1) ? true : false;
                }
                else
                    return false;
            }
            set
            {
                // Both switching on and switching off overwrite offline_date with CurrentDate.
                Application.Current.Properties["offline_enabled"] = value ? 1 : 0;

                // Im Offline-Modus ist hier und jetzt das aktuelle Datum gleich auch das Offline-Datum!
                Application.Current.Properties["offline_date"] = CurrentDate;

            }
        }


        public System.DateTime OfflineDate
        {
            get
            {
                if (Application.Current.Properties.ContainsKey("offline_date"))
                {
                    // The cast requires a boxed DateTime under this key.
                    return (DateTime)Application.Current.Properties["offline_date"];
                }
                else
                {
                    // Without a stored offline date, the working date is used.
                    return CurrentDate; // Fallback
                }
            }
        }

        public bool IsOfflineCanSync { get; set; } = false;

        #endregion Mutliuser
        #region ExportStuff

        public Color AccentColor { get; set; }

        /// <summary>
        /// Derived on every read, with saturation 0.1 lower and luminosity 0.1 higher than
        /// AccentColor, so it follows later changes to AccentColor.
        /// </summary>
        public Color AccentColor2
        {
            get
            {
                Color c = AccentColor;
                c = c.WithSaturation(AccentColor.Saturation - 0.1);
                return c.AddLuminosity(0.1);
            }
        }
        #endregion Exportstuff
        public Color AppBarColor1 { get; set; }
        public Color AppBarColor2 { get; set; }

        #region Jobs

        // wird in TimerControl verwendet:
        public int DispoTimeCurrentJobId { get; set; } = 0;
        #endregion Jobs

        public DataManager()
        {
            AppVersion = VersionTracking.CurrentVersion;
            CurrentDate = System.DateTime.Today;
            CalendarDate = System.DateTime.Today;
            // A session running past midnight still books to the previous working day, e.g. at
            // 02:30 CurrentDate is yesterday while CalendarDate stays today.
            if (System.DateTime.Now.Hour < 4)
                CurrentDate = CurrentDate.AddDays(-1);

            SelectedDate = CurrentDate;

            AccentColor = Color.FromHex("f7ae40"); ;

            AppBarColor1 = Color.FromHex("#ffb74d").AddLuminosity(0.15);
            AppBarColor2 = Color.FromHex("#fab95a");

            // IsOffline is read after the dates are set, so offline mode overrides CurrentDate and
            // SelectedDate but leaves CalendarDate at today.
            if (IsOffline)
            {
                CurrentDate = OfflineDate;
                SelectedDate = OfflineDate;
            }
        }

        /// <summary>
        /// Application.Current.MainPage must be a NavigationPage, otherwise the casts throw
        /// InvalidCastException.
        /// </summary>
        public void SetTheme()
        {
            LinearGradientBrush appBg = new LinearGradientBrush();
            appBg.GradientStops.Add(new GradientStop(Color.FromHex("#fff"), 0.0f));
            appBg.GradientStops.Add(new GradientStop(Color.FromHex("#f7f7f7"), 0.2f));
            appBg.StartPoint = new Point(0, 0);
            appBg.EndPoint = new Point(0, 1); ;
            ((NavigationPage)Application.Current.MainPage).BackgroundColor = IsOffline ? Color.Black : Color.FromHex("#efefef");

            // The app bar stays flat AppBarColor2 down to 92% of its height, then fades into a
            // slightly darker accent at the bottom edge.
            LinearGradientBrush appBarBg = new LinearGradientBrush();

            appBarBg.GradientStops.Add(new GradientStop(this.AppBarColor2, 0.0f));
            appBarBg.GradientStops.Add(new GradientStop(AppBarColor2, 0.92f));
            appBarBg.GradientStops.Add(new GradientStop(AccentColor.AddLuminosity(-0.10), 1.0f));
            appBarBg.StartPoint = new Point(0, 0);
            appBarBg.EndPoint = new Point(0, 1);
            ((NavigationPage)Application.Current.MainPage).BarBackground = appBarBg;

            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex("#000");
        }



        #region Application.Currend.Properties

        public bool AppPropertyExists(string key, bool useGlobal = false)
        {
            string appKey = key;
            // In multi-user mode, keys get the session prefix unless useGlobal is set, and global
            // settings such as ismultiuser are read without it.
            if (IsMultiUser && !useGlobal)
            {
                appKey = MultiUserSessionID + "_" + key;
            }
            return Application.Current.Properties.ContainsKey(appKey);
        }

        public object GetAppProperty(string key, bool useGlobal = false, object defaultValue = null)
        {
            string appKey = key;
            if (IsMultiUser && !useGlobal)
            {
                appKey = MultiUserSessionID + "_" + key;
            }
            // The check uses the same key and useGlobal, so it tests the same prefixed key that is
            // read below, and defaultValue is returned when that key is missing.
            if (!AppPropertyExists(key, useGlobal))
            {
                return defaultValue;
            }
            else
            {
                return Application.Current.Properties[appKey];
            }

        }

        public void SetAppProperty(string key, object value, bool useGlobal = false, bool persist = false)
        {
            string appKey = key;
            if (IsMultiUser && !useGlobal)
            {
                appKey = MultiUserSessionID + "_" + key;
            }
            Application.Current.Properties[appKey] = value;
            // SavePropertiesAsync is started without awaiting, so the method returns before saving
            // has finished.
            if (persist)
                Application.Current.SavePropertiesAsync();
        }


        #endregion

        /// <summary>
        /// Stays null until it is assigned.
        /// </summary>
        public ConfigDataList ConfigData { set; get; } = null;

        // Dispo Time

        public int DispoTimeCurrentStaffId { get; set; } = 0;

        public String DispoTimeCurrentPersongroupGuid { get; set; } = "";

        public Shift DispoTimeCurrentShift { get; set; } = null;

    }
}
