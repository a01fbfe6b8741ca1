/*
 * Shows the user's jobs, recorded work times, open booking requests and away times as appointments
 * on a Syncfusion schedule, and lets the user open a job or request from the calendar. UpdateView
 * and the date handlers call DateChanged. DateChanged loads four lists from the server into
 * fields, then rebuilds the schedule's appointment collection from those lists. The tap and button
 * handlers later look items up in the same fields. Three boolean flags coordinate the schedule's
 * VisibleDatesChanged events with these reloads, so that navigation done in code does not start a
 * second reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using Syncfusion.SfSchedule.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCalendar : PageBase
    {
        /// <summary>
        /// Filled by GetJobList. DateChanged turns its entries into appointments, and
        /// OnScheduleTapped looks jobs up in it by id and start time.
        /// </summary>
        JobList _jobList;
        /// <summary>
        /// Filled by GetReportPersonDetails4Calendar and only shown when the configuration value
        /// cydara.calendar.showreportdata is "1".
        /// </summary>
        ReportPersonsDetailList _reportPersonsDetailList;
        /// <summary>
        /// Filled by GetScheduleDueDates. UpdateDueDateView, OnScheduleTapped and
        /// ButtonDueDates_Clicked each filter it by type or identkey.
        /// </summary>
        ScheduleDueDateList _scheduleDueDateList;
        /// <summary>
        /// Filled by GetAwayTimeList. Each entry becomes one all-day appointment.
        /// </summary>
        AwayTimeList _awayTimeList;
        /// <summary>
        /// Stays false until the first UpdateView finishes, and is cleared again before another
        /// page is pushed. While it is false, scrolling the schedule does not reload data.
        /// </summary>
        private bool _enableVisibleDatesChangedHandler = false;
        /// <summary>
        /// When set, the next VisibleDatesChanged event is ignored. UpdateView sets it just before
        /// moving the schedule in code.
        /// </summary>
        private bool _isEatFirstDateChanged = false;
        /// <summary>
        /// When set, the next unforced DateChanged call only clears the flag and returns, so one
        /// reload is skipped.
        /// </summary>
        private bool _isDateChanging = false;

        public PageCalendar(DataManager data)
        {
            _data = data;

            InitializeComponent();

            // The header style is built here and only assigned to the schedule further down, after
            // the view settings.
            ViewHeaderStyle viewHeaderStyle = new ViewHeaderStyle();
            viewHeaderStyle.CurrentDateTextColor = _data.AccentColor;
            viewHeaderStyle.CurrentDayTextColor = _data.AccentColor;

            ButtonToday.BackgroundColor = _data.AccentColor;

            Schedule.ShowCurrentTimeIndicator = true;

            Schedule.WeekViewSettings.StartHour = 7;
            Schedule.WeekViewSettings.WorkStartHour = 8;
            Schedule.WeekViewSettings.WorkEndHour = 18;
            Schedule.WeekViewSettings.EndHour = 20;
            Schedule.WeekViewSettings.WeekLabelSettings.TimeFormat = "HH";
            Schedule.WeekViewSettings.AllDayAppointmentLayoutColor = Color.WhiteSmoke;

            Schedule.WorkWeekViewSettings.StartHour = 7;
            Schedule.WorkWeekViewSettings.WorkStartHour = 8;
            Schedule.WorkWeekViewSettings.WorkEndHour = 18;
            Schedule.WorkWeekViewSettings.EndHour = 20;
            Schedule.WorkWeekViewSettings.WorkWeekLabelSettings.TimeFormat = "HH";
            Schedule.WorkWeekViewSettings.AllDayAppointmentLayoutColor = Color.WhiteSmoke;

            Schedule.DayViewSettings.StartHour = 7;
            Schedule.DayViewSettings.WorkStartHour = 8;
            Schedule.DayViewSettings.WorkEndHour = 18;
            Schedule.DayViewSettings.EndHour = 20;
            Schedule.DayViewSettings.DayLabelSettings.TimeFormat = "HH";
            Schedule.DayViewSettings.AllDayAppointmentLayoutColor = Color.WhiteSmoke;

            Schedule.WeekViewSettings.ShowAllDay = true;

            Schedule.WorkWeekViewSettings.ShowAllDay = true;

            // Sets the schedule's FirstDayOfWeek property to 2.
            Schedule.FirstDayOfWeek = 2;
            Schedule.TimeIntervalHeight = 120;

            Schedule.ViewHeaderStyle = viewHeaderStyle;

            // Restores the saved view name, with the work week view as the default.
            // SetCalendarView also stores the name again and writes the combo text.
            string sel = (string)_data.GetAppProperty("calendarview", false, "arbeitswochenansicht");
            SetCalendarView(sel, true);

            Schedule.Locale = "de";

            // Row 2 holds the due-date button. It starts collapsed, and UpdateDueDateView shows it
            // once the list contains "duedate" entries.
            GridMain.RowDefinitions[2].Height = 0;
            GridLayoutDueDates.IsVisible = false;
        }

        // Im Hintergrund stehen die Daten ab 10 Tage vor bis 30 Tage nach dem angezeigten Monat zur Verfügung

        public override async Task UpdateView()
        {
            await base.UpdateView();

            // Existing appointments from 30 days before to 40 days after the current calendar date
            // are greyed while the new data loads.
            foreach (ScheduleAppointment sa in Schedule.GetVisibleAppointments(_data.CalendarDate.AddDays(-30), _data.CalendarDate.AddDays(40)))
            {
                sa.Color = Color.LightGray;
            }
            // Setting MoveToDate raises VisibleDatesChanged, so that one event is marked to be
            // swallowed instead of starting a second reload. The month view skips this move.
            if (Schedule.ScheduleView != ScheduleView.MonthView)
            {
                _isEatFirstDateChanged = true;
                Schedule.MoveToDate = _data.CalendarDate;
            }
            // The reload is forced so that a pending _isDateChanging flag cannot skip it. The
            // handler is enabled only afterwards, so events raised during the first load are
            // ignored.
            DateChanged(true);
            _enableVisibleDatesChangedHandler = true;
        }

        private void OnGotoToday(object sender, EventArgs args)
        {
            // Takes today's date plus the current hour and minute, minus one hour. At 14:35 this
            // gives 13:35 today, so the current time is not at the very top of the view.
            _data.CalendarDate = DateTime.Today.AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute).AddHours(-1);
            Schedule.NavigateTo(_data.CalendarDate);
            DateChanged();
        }

        /// <summary>
        /// Runs as async void from event handlers, so callers cannot await it. Exceptions from the
        /// four loads are passed to HandleError.
        /// </summary>
        private async void DateChanged(bool forceUpdate = false)
        {
            // A skip request is used up here: the flag is cleared and this call does nothing. A
            // forced call also clears the flag but goes on to reload.
            if (_isDateChanging && !forceUpdate)
            {
                _isDateChanging = false;
                return;
            }
            _isDateChanging = false;
            
            // Appointment updates stay suspended while the collection is rebuilt. They are resumed
            // on the main thread once all entries are added, or when a failed load ends here.
            Schedule.SuspendAppointmentUpdate();

            try
            {
                // The loads run one after another, and the first failure jumps to the catch. Any
                // list after the failed one keeps the value from its previous load.
                await GetJobList(_data.CalendarDate);
                await GetReportPersonDetails4Calendar(_data.CalendarDate);
                await GetScheduleDueDates();
                await GetAwayTimeList(_data.CalendarDate);
            }
            catch (Exception e)
            {
                // If HandleError returns true, the rebuild still runs with whatever lists the
                // fields hold at that point.
                if (!await HandleError(e))
                {
                    Schedule.ResumeAppointmentUpdate();
                    return;
                }
            }

            // Kalender einfüllen
            ScheduleAppointmentCollection ac;
            // The first call creates the collection and binds it. Later calls clear and refill
            // that same instance.
            if (Schedule.DataSource == null)
            {
                ac = new ScheduleAppointmentCollection();
                Schedule.DataSource = ac;
            }
            else
            {
                ac = (ScheduleAppointmentCollection)Schedule.DataSource;
                ac.Clear();
            }
            foreach (Job job in _jobList.Jobs)
            {
                // DateTime.Parse uses the current culture to read the server's date strings.
                ScheduleAppointment a = new ScheduleAppointment
                {
                    StartTime = DateTime.Parse(job.datetime),
                    EndTime = DateTime.Parse(job.datetimeend),
                    Color = Color.LightSteelBlue.AddLuminosity(0).WithSaturation(1),
                };
                // Entries that are not appointments are drawn as all-day entries, so their times
                // are not added to Location below.
                if (!job.isappointment)
                    a.IsAllDay = true;
                // The subject is built as location, then " - " and item info, then a line break
                // and job number with title. Separators are only added when both sides are
                // non-empty. For example, location "Halle", item "" and title "J1" give
                // "Halle\nJ1".
                a.Subject = job.locationname.Trim();
                if (job.CcmItemInfoNoWrap.Trim().Length > 0)
                {
                    if (a.Subject.Length > 0)
                        a.Subject += " - ";
                    a.Subject += job.CcmItemInfoNoWrap.Trim();
                }
                if (a.Subject.Length > 0 && job.JobNumberAndTitle.Trim().Length > 0)
                    a.Subject += "\n";
                a.Subject += job.JobNumberAndTitle.Trim();
                a.Location = job.clientname.Trim().Length > 0 ? ("Kunde: " + job.clientname.Trim()) : "";
                if (job.isappointment && !a.IsAllDay)
                {
                    if (a.Location.Trim().Length > 0)
                        a.Location += "\n";
                    a.Location += a.StartTime.ToString("HH:mm") + " - " + a.EndTime.ToString("HH:mm");
                }
                if (a.Location.Trim().Length > 0)
                    a.Location += "\n";
                a.Location += "(Einsatzplanung)";
                // Notes holds only the numeric job id and never starts with "##". OnScheduleTapped
                // uses this to tell planned jobs apart from the other appointment kinds.
                a.Notes = "" + job.jobid;
                ac.Add(a);
            }

            // neu in Version 3.4.3950 / 7.4.2022
            if (_data.ConfigData.GetValue("cydara.calendar.showreportdata", "").Trim().ToLower() == "1")
            {
                // Auch noch die erfassten Zeiten (laufend / beendet) auf den Kalender schreiben
                foreach (ReportPersonDetail rpd in _reportPersonsDetailList.ReportPersonDetails)
                {
                    // Each recorded time becomes an appointment whose start is the recorded begin.
                    ScheduleAppointment a = new ScheduleAppointment
                    {
                        StartTime = DateTime.Parse(rpd.employee_begin),
                    };
                    // Running entries have no end yet, so they end at the moment of the rebuild
                    // and get a green tint. Finished entries use their stored end and a blue tint.
                    if (rpd.isrunning)
                    {
                        a.EndTime = DateTime.Now;
                        a.Color = Color.FromHex("#9fc49f").AddLuminosity(0.1).WithSaturation(1);
                    }
                    else
                    {
                        a.EndTime = DateTime.Parse(rpd.employee_end);
                        a.Color = Color.LightSkyBlue.AddLuminosity(0.1).WithSaturation(1);
                    }
                    a.Subject = rpd.locationname.Trim();
                    if (a.Subject.Length > 0 && rpd.jobnumbertitle.Trim().Length > 0)
                        a.Subject += "\n";
                    a.Subject += rpd.jobnumbertitle.Trim();
                    a.Location = rpd.clientname.Trim().Length > 0 ? ("Kunde: " + rpd.clientname.Trim()) : "";
                    // IsAllDay is not set in this loop, so the start to end time line depends on
                    // the appointment's default value.
                    if (!a.IsAllDay)
                    {
                        if (a.Location.Length > 0)
                            a.Location += "\n";
                        a.Location += a.StartTime.ToString("HH:mm") + " - " + a.EndTime.ToString("HH:mm");
                    }
                    if (a.Location.Trim().Length > 0)
                        a.Location += "\n";
                    a.Location += "(Leistungserfassung)";
                    // The "##" prefix makes OnScheduleTapped ignore taps on recorded times.
                    a.Notes = "##SCHEDULE##";
                    ac.Add(a);
                }
            }

            // Adds the open booking requests and updates the due-date button before the away times
            // are added.
            UpdateDueDateView(ac);

            foreach (AwayTime at in _awayTimeList.AwayTimes)
            {
                ScheduleAppointment a = new ScheduleAppointment();
                a.Subject = at.category_description;
                // Start and end are the same parsed date, and IsAllDay makes the entry cover that
                // single day.
                a.StartTime = DateTime.Parse(at.date);
                a.EndTime = DateTime.Parse(at.date);
                // This marker starts with "##" but not with "##DUEDATEREQUEST##", so tapping an
                // away time does nothing.
                a.Notes = "##AWAYTIME";
                a.IsAllDay = true;

                // Only basetype "request" gets the lighter colour; every other basetype gets
                // LightSteelBlue.
                if (at.basetype == "request")
                {
                    // Beantragte Bedarfszeit oder dergleichen
                    a.Color = Color.LightSkyBlue;
                }
                else
                {
                    // Realisierte Bedarfszeit oder dergleichen
                    a.Color = Color.LightSteelBlue;
                }

                ac.Add(a);
            }

            // Any exception inside the main-thread block is swallowed.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    // Wegen eines Problems mit der Anzeigeoption "Monatsansicht" hier wieder auf "Appointment" zurücksetzen
                    // Nach dem "ResumeAppointmentUpdate()" wird das gemacht, nachdem auf "None" gesetzt wird u. auch nach dem SetAppointments
                    _isDateChanging = true;
                    Schedule.MonthViewSettings.AppointmentDisplayMode = AppointmentDisplayMode.Appointment;
                    _isDateChanging = false;

                    Schedule.ResumeAppointmentUpdate();
                }
                catch { }
            });
        }

        /// <summary>
        /// Counts the "duedate" entries for the button text, then adds one timed appointment for
        /// each "duedaterequest" entry. Entries of other types are ignored in both passes.
        /// </summary>
        private void UpdateDueDateView(ScheduleAppointmentCollection ac)
        {
            int counter = 0;
            foreach (ScheduleDueDate sdd in _scheduleDueDateList.ScheduleDueDates)
            {
                if (sdd.type == "duedate")
                    counter++;
            }
            if (counter > 0)
            {
                // Button für zusätzliche Einsätze ist vorhanden
                GridMain.RowDefinitions[2].Height = 60;
                // Example: a count of 1 gives the singular sentence, and a count of 3 gives "Es
                // sind 3 weitere Einsätze verfügbar!".
                if (counter == 1)
                {
                    ButtonDueDates.Text = "Es ist 1 weiterer Einsatz verfügbar!";
                }
                else
                {
                    ButtonDueDates.Text = "Es sind " + counter.ToString().Trim() + " weitere Einsätze verfügbar!";
                }
                GridLayoutDueDates.IsVisible = true;
            }
            else
            {
                GridMain.RowDefinitions[2].Height = 0;
                GridLayoutDueDates.IsVisible = false;
            }

            foreach (ScheduleDueDate sdd in _scheduleDueDateList.ScheduleDueDates)
            {
                if (sdd.type == "duedaterequest")
                {
                    // Es gibt eine nicht angenommene Position
                    ScheduleAppointment a = new ScheduleAppointment();
                    // Builds the subject as job number, " - " and item name, then a line break and
                    // client name, skipping null or blank parts. For example, "A7", "Wartung" and
                    // "Meier" give "A7 - Wartung\nMeier".
                    string s = sdd.jobnumber.Trim();
                    if (sdd.ccmitemname != null)
                    {
                        if (sdd.ccmitemname.Trim() != "")
                        {
                            if (s != "")
                                s += " - ";
                            s += sdd.ccmitemname.Trim();
                        }
                    }
                    if (sdd.clientname != null)
                    {
                        if (sdd.clientname.Trim() != "")
                        {
                            if (s != "")
                                s += "\n";
                            s += sdd.clientname.Trim();
                        }
                    }
                    a.Subject = s;
                    a.IsAllDay = false;
                    a.StartTime = DateTime.Parse(sdd.datefrom);
                    a.EndTime = DateTime.Parse(sdd.dateto);
                    // The identkey after the prefix lets OnScheduleTapped find the matching
                    // request again.
                    a.Notes = "##DUEDATEREQUEST##" + sdd.identkey;
                    a.Color = Color.LightSteelBlue;

                    ac.Add(a);
                }
            }
        }

        /// <summary>
        /// Tapping an empty cell gives a null appointment and nothing happens.
        /// </summary>
        private async void OnScheduleTapped(object sender, CellTappedEventArgs args)
        {
            // args.Appointment enthält die gesendete geklickte Position

            if (args.Appointment != null)
            {
                // Notes without "##" hold a job id. Convert.ToInt32 throws if such a note is not
                // numeric.
                if (!((ScheduleAppointment)args.Appointment).Notes.StartsWith("##"))
                {
                    // Einsatzplanung
                    int jobid = Convert.ToInt32(((ScheduleAppointment)args.Appointment).Notes);

                    foreach (Job job in _jobList.Jobs)
                    {
                        // The match needs both the id and the start time, so the right job is
                        // opened when the same id appears at several start times.
                        if (job.jobid == jobid && DateTime.Parse(job.datetime) == ((ScheduleAppointment)args.Appointment).StartTime)
                        {
                            await Navigation.PushAsync(new PageCalendarSchedule(_data, job));
                            // Keeps the tapped day and sets the time to one hour before the
                            // appointment's start hour. A start at 09:30 gives 08:00 that day. The
                            // handler is then turned off until UpdateView runs again.
                            _data.CalendarDate = _data.CalendarDate.Date.AddHours(((ScheduleAppointment)args.Appointment).StartTime.Hour).AddHours(-1);
                            _enableVisibleDatesChangedHandler = false;
                            ResetView(false);
                            break;
                        }
                    }
                }
                else if (((ScheduleAppointment)args.Appointment).Notes.StartsWith("##DUEDATEREQUEST##"))
                {
                    // Angefragte Position (##DUEDATEREQUEST##): die Buchung wird erneut geöffnet
                    string identkey = ((ScheduleAppointment)args.Appointment).Notes;
                    // Strips the marker so that only the identkey stays, as written by
                    // UpdateDueDateView.
                    identkey = identkey.Substring("##DUEDATEREQUEST##".Length);

                    ScheduleDueDate sdd = null;
                    foreach (ScheduleDueDate a in _scheduleDueDateList.ScheduleDueDates)
                    {
                        if (a.identkey == identkey)
                        {
                            sdd = a;
                            break;
                        }
                    }
                    // If the request is no longer in the current list, the tap is ignored.
                    if (sdd == null)
                        return;
                    await Navigation.PushAsync(new PageCalendarScheduleCheckInDueDate(_data, sdd));
                    _data.CalendarDate = _data.CalendarDate.Date.AddHours(((ScheduleAppointment)args.Appointment).StartTime.Hour).AddHours(-1);
                    _enableVisibleDatesChangedHandler = false;
                    ResetView(false);
                }
            }
        }

        private void OnScheduleVisibleDatesChanged(object sender, VisibleDatesChangedEventArgs e)
        {
            // Events are only handled while this page is the selected tab. The page must sit
            // directly inside a TabbedPage.
            if ((Parent as TabbedPage).CurrentPage == this)
            {
                if (_isEatFirstDateChanged)
                {
                    _isEatFirstDateChanged = false;
                    return;
                }
                if (_enableVisibleDatesChangedHandler)
                {
                    List<DateTime> l = e.visibleDates;
                    SfSchedule sc = (SfSchedule)sender;
                    // The first visible date becomes the new calendar date.
                    _data.CalendarDate = l[0];
                    if (sc.ScheduleView == ScheduleView.MonthView)
                        _data.CalendarDate = _data.CalendarDate.AddDays(10);
                    DateChanged();
                }
            }
        }

        private async Task GetJobList(DateTime d)
        {
            // Subtracting the day number gives the last day of the previous month. Adding 1 gives
            // the 1st, and subtracting 10 gives the range start.
            DateTime ld = d.AddDays(-d.Day);
            ld = ld.AddDays(1).AddDays(-10); // 10 Tage zurück (Beginn)
            // The end is the start plus one month, minus one day, plus 30 days. For a start ten
            // days before the 1st, this is about 49 days after the start, so the range ends about
            // 20 days after the shown month ends.
            DateTime rd = ld.AddMonths(1).AddDays(-1).AddDays(30); // 30 Tage im voraus (Ende)
            RequestGetScheduleJobList request = new RequestGetScheduleJobList(ld, rd);

            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                // Daten wurden geladen
                _jobList = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
            }
            else
            {
                // Fehler beim Laden
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        private async Task GetAwayTimeList(DateTime d)
        {
            // Uses the same date range as GetJobList, so away times and jobs cover the same days.
            DateTime ld = d.AddDays(-d.Day);
            ld = ld.AddDays(1).AddDays(-10); // 10 Tage zurück (Beginn)
            DateTime rd = ld.AddMonths(1).AddDays(-1).AddDays(30); // 30 Tage im voraus (Ende)
            RequestGetAwayTimes request = new RequestGetAwayTimes(ld, rd);

            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                // Daten wurden geladen
                _awayTimeList = (AwayTimeList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(AwayTimeList));
            }
            else
            {
                // Fehler beim Laden
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        private async Task GetReportPersonDetails4Calendar(DateTime d)
        {
            DateTime ld = d.AddDays(-d.Day);
            ld = ld.AddDays(1).AddDays(-10); // 10 Tage zurück (Beginn)
            DateTime rd = ld.AddMonths(1).AddDays(-1).AddDays(30); // 30 Tage im voraus (Ende)
            // Same date range as the other loads. The third argument limits the request to the
            // three listed time types.
            RequestGetDispotimeReportPersonDetails4Calendar request = new RequestGetDispotimeReportPersonDetails4Calendar(ld, rd, "work_time;travel_from;travel_to");

            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                // Daten wurden geladen
                _reportPersonsDetailList = (ReportPersonsDetailList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonsDetailList));
            }
            else
            {
                // Fehler beim Laden
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        private async Task GetScheduleDueDates()
        {
            // This request takes no date range, so the due-date list does not depend on the
            // displayed month.
            RequestGetScheduleDueDates request = new RequestGetScheduleDueDates();

            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
            {
                // Daten wurden geladen
                _scheduleDueDateList = (ScheduleDueDateList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ScheduleDueDateList));
            }
            else
            {
                // Fehler beim Laden
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

        void ComboView_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // The chosen value is lower-cased so it matches the switch keys in SetCalendarView.
            string s = e.Value.ToString().ToLower();
            SetCalendarView(s);
        }

        /// <summary>
        /// Switches the schedule view and saves the choice as app property "calendarview". Any
        /// unknown name falls back to the month view and is saved as "monatsansicht". The combo
        /// text is only written when setComboText is true, as the constructor requests.
        /// </summary>
        private void SetCalendarView(string sel, bool setComboText = false)
        {
            // neu in 4.0.4351
            // Tages, Wochen-, Arbeitswochen oder Monatsansicht
            // (Wird in data.GetAppProperties gesichert und wiederhergestellt)
            switch (sel)
            {
                case "tagesansicht":
                    Schedule.ScheduleView = ScheduleView.DayView;
                    _data.SetAppProperty("calendarview", "tagesansicht", false);
                    if (setComboText)
                        ComboView.Text = "Tagesansicht";
                    break;
                case "wochenansicht":
                    Schedule.ScheduleView = ScheduleView.WeekView;
                    _data.SetAppProperty("calendarview", "wochenansicht", false);
                    if (setComboText)
                        ComboView.Text = "Wochenansicht";
                    break;
                case "arbeitswochenansicht":
                    Schedule.ScheduleView = ScheduleView.WorkWeekView;
                    _data.SetAppProperty("calendarview", "arbeitswochenansicht", false);
                    if (setComboText)
                        ComboView.Text = "Arbeitswochenansicht";
                    break;
                default:
                    Schedule.ScheduleView = ScheduleView.MonthView;
                    _data.SetAppProperty("calendarview", "monatsansicht", false);
                    if (setComboText)
                        ComboView.Text = "Monatsansicht";
                    break;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            (Parent as TabbedPage).CurrentPage = (Parent as TabbedPage).Children[0];
            // Returning true consumes the back press, so the page switches to the first tab
            // instead of closing.
            return true;
        }

        private void ButtonDueDates_Clicked(object sender, EventArgs e)
        {
            // Collects only the "duedate" entries that the button text counted.
            List<ScheduleDueDate> a = new List<ScheduleDueDate>();
            foreach (ScheduleDueDate sdd in _scheduleDueDateList.ScheduleDueDates)
            {
                if (sdd.type == "duedate")
                {
                    a.Add(sdd);
                }
            }

            // The push is not awaited. The flags below are set right away, so the next unforced
            // DateChanged is skipped and scrolling does not reload until UpdateView runs again.
            Navigation.PushAsync(new PageCalendarScheduleCheckInDueDates(_data, a));
            _enableVisibleDatesChangedHandler = false;
            _isDateChanging = true;
            ResetView(false);

        }

        /// <summary>
        /// Shows the page's loading overlay.
        /// </summary>
        public override void ShowLoading()
        {
            GridLoading.IsVisible = true;
        }

        public override void HideLoading()
        {
            GridLoading.IsVisible = false;
        }
    }
}
