// Another app's page under the same class name: kept for reference, left out of the build (see src/CYDARA.csproj).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYDARA.Connections;
using CYDARA.Controls;
using CYDARA.Converter;
using CYDARA.Dialogs;
using CYDARA.Helper;
using CYDARA.Models;
using CYDARA.Resx;
using SOLLATRA;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using LabelPancake = Xamarin.Forms.PancakeView.PancakeView;
using Timer = System.Timers.Timer;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDispoTime : PageBase
    {
        /// <summary>
        /// Starts true so that RefreshView does nothing until OnAppearing clears it after its 300
        /// ms wait. ReloadPage sets it back to true, and within this class it is cleared again only
        /// by OnAppearing and by the WizardWorktime path in Button_Tapped.
        /// </summary>
        private bool IsLoading = true;
        private List<DutyTypeModel> DutyTypes;

        /// <summary>
        /// The day the page currently shows. The date picker, the previous and next buttons and the
        /// Today toolbar item all move it, always through ReloadPage.
        /// </summary>
        private DateTime CurrentDate;
        /// <summary>
        /// The anchor day for day-by-day navigation. Prev_Clicked asks before going to a day before
        /// it, and Next_Clicked asks once the target is 14 or more days after it. ReloadPage sets
        /// it to the same day as CurrentDate, so every reload starts a new window at the day
        /// loaded.
        /// </summary>
        private DateTime StartDate;

        /// <summary>
        /// Opens the page on the current date and time by chaining to the date constructor.
        /// </summary>
        public PageDispoTime() : this(DateTime.Now) { }

        /// <summary>
        /// Both dates start on the given day. InitializeComponent must run before the toolbar item
        /// and the binding context are set up, because later code reads the XAML controls. The
        /// binding context is created last, and every later cast of BindingContext to
        /// ViewModelPageDispoTime relies on it.
        /// </summary>
        public PageDispoTime(DateTime StartDate)
        {
            this.CurrentDate = StartDate;
            this.StartDate = StartDate;

            InitializeComponent();

            // Only Android gets the extra Today toolbar item. On other platforms the constructor
            // just sets the dates and the view model.
            if (Device.RuntimePlatform == Device.Android)
            {
                #region Header

                // The starting icon depends on whether the settings report the given day as today.
                // The binding added further down then keeps it updated.
                ToolbarItem ToolbarItemToday = new ToolbarItem
                {
                    Icon = ((FormsApp)Application.Current).Settings.IsToday(StartDate) ? FormsApp.Icons["Circle_active"] : FormsApp.Icons["Circle"],
                    Priority = 2,
                    Order = ToolbarItemOrder.Secondary,
                    Text = AppResources.Today
                };
                // Jumping back to today always asks first, and the page reloads only when the user
                // confirms.
                ToolbarItemToday.Clicked += async (s, e) =>
                {
                    DialogMessageEx dialog = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogGotoCurrentWeek, AppResources.DialogYes, AppResources.DialogNo);
                    await dialog.ShowAsync();

                    // The first button passed to the dialog is Yes, so a true Result means the
                    // user confirmed.
                    if (((DialogResultEx)dialog.Result).Result)
                    {
                        await ReloadPage(DateTime.Now);
                    }
                };
                #endregion

                // The binding takes the icon from the Start value of the app settings through
                // ConvertScheduleToTodayIcon, so the icon follows later schedule changes and not
                // only the day this page was created with.
                ToolbarItemToday.SetBinding(ToolbarItem.IconProperty, new Binding("Start", converter: new ConvertScheduleToTodayIcon(), source: ((FormsApp)Application.Current).Settings));
                ToolbarItems.Add(ToolbarItemToday);
            }

            // The view model is built for the constructor's day. ReloadPage asks this same
            // instance for new schedules instead of creating a new one.
            BindingContext = new ViewModelPageDispoTime(this.CurrentDate);
        }

        /// <summary>
        /// Moves the page to another day. It resets both dates, so the 14-day navigation window
        /// restarts at the new day. It resets the presence label, rebinds
        /// BindingContextCustomProperty to ViewModel.Clock and asks the existing view model for the
        /// schedule of that one day, then waits 300 ms before returning. IsLoading stays true
        /// afterwards, so RefreshView ignores calls until something clears it.
        /// </summary>
        private async Task ReloadPage(DateTime dt)
        {
            this.IsLoading = true;

            this.CurrentDate = dt;
            this.StartDate = dt;

            // The presence text of the previous day is not carried over to the newly loaded day.
            LabelPresenceInfo.Text = AppResources.StateUnknown;

            this.SetBinding(BindingContextCustomProperty, new Binding("ViewModel.Clock"));
            ((ViewModelPageDispoTime)this.BindingContext).GetSchedule(new List<DateTime> { dt });

            // Callers that await ReloadPage resume only after this pause.
            await Task.Delay(300);
        }

        /// <summary>
        /// Subscribes the date picker and the day buttons each time the page appears.
        /// OnDisappearing removes the same three handlers, so repeated appearances do not stack
        /// them. The picker is set to CurrentDate after subscribing. After a 300 ms pause IsLoading
        /// is cleared and the footer layout is worked out once.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            txtReportDate.IsEnabled = true;

            txtReportDate.DateSelected += ReportDate_DateSelected;
            cmdNextDay.Clicked += Next_Clicked;
            cmdPreviousDay.Clicked += Prev_Clicked;

            ((BaseApp)App.Current).Page.HeaderV2.LOB.UpdateColorsByLOB(LOBType.Dispo);
            // Runs after the handlers are attached, so a change of picker date here goes through
            // ReportDate_DateSelected like a user's choice.
            txtReportDate.Date = CurrentDate;

            await Task.Delay(300);

            // Clearing the flag before RefreshView is required, because RefreshView returns at
            // once while it is set.
            IsLoading = false;

            RefreshView();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Matches the three subscriptions made in OnAppearing one to one.
            txtReportDate.DateSelected -= ReportDate_DateSelected;
            cmdNextDay.Clicked -= Next_Clicked;
            cmdPreviousDay.Clicked -= Prev_Clicked;
        }

        /// <summary>
        /// Reloads only when the picker value really changed, so selecting the same day again does
        /// nothing. The day loaded is read from the picker's Date and not from the event arguments.
        /// </summary>
        private async void ReportDate_DateSelected(object sender, Syncfusion.XForms.Pickers.DateChangedEventArgs e)
        {
            if ((DateTime)e.NewValue != (DateTime)e.OldValue)
            {
                await ReloadPage((DateTime)txtReportDate.Date);
            }
        }

        /// <summary>
        /// Moves one day back. When the target lies before StartDate it asks first and, on a No,
        /// stays on the current day. Example: with StartDate and CurrentDate both on the 10th, the
        /// 9th is earlier, so the dialog appears. A Yes reloads the 9th and makes it the new
        /// StartDate, so the next step back asks again.
        /// </summary>
        private async void Prev_Clicked(object sender, EventArgs e)
        {
            // Abfrage ob "Heute" außerhalb der Kalenderwoche liegt
            if (CurrentDate.AddDays(-1).Date < StartDate.Date)
            {
                DialogMessageEx dialog = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogChangeSchedule, AppResources.DialogYes, AppResources.DialogNo);
                await dialog.ShowAsync();

                if (((DialogResultEx)dialog.Result).Result)
                {
                    await ReloadPage(CurrentDate.AddDays(-1));
                }
                return;
            }

            // normales navigieren
            await ReloadPage(CurrentDate.AddDays(-1));
            return;
        }

        /// <summary>
        /// Moves one day forward and asks once the target is 14 or more days after StartDate.
        /// Example: with StartDate on the 1st, going from the 13th to the 14th is 13 days and needs
        /// no question. Going from the 14th to the 15th is 14 days and opens the dialog. A Yes
        /// reloads the 15th, which also becomes the new StartDate.
        /// </summary>
        private async void Next_Clicked(object sender, EventArgs e)
        {
            // Abfrage ob "Heute" außerhalb der Kalenderwoche liegt
            if ((CurrentDate.AddDays(1).Date - StartDate.Date).TotalDays >= 14)
            {
                DialogMessageEx dialog = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogChangeSchedule, AppResources.DialogYes, AppResources.DialogNo);
                await dialog.ShowAsync();

                if (((DialogResultEx)dialog.Result).Result)
                {
                    await ReloadPage(CurrentDate.AddDays(1));
                }
                return;
            }

            // normales navigieren
            await ReloadPage(CurrentDate.AddDays(1));
            return;
        }

        /// <summary>
        /// Decides which footer controls show for the day on display. The current time and date are
        /// captured before the switch to the main thread, so every branch compares against the same
        /// moment. The branches are tried in order: DateVariant.Past, then DateVariant.Future, then
        /// a 00:00 to 02:00 window while the picker shows yesterday, then 02:00:01 to 23:59:59
        /// while it shows today, and otherwise everything is hidden.
        /// </summary>
        protected void RefreshView()
        {
            if (IsLoading) return;

            TimeSpan cCurrentTime = DateTime.Now.TimeOfDay;
            DateTime cToday = DateTime.Now.Date;

            // The layout changes are posted to the main thread, so this method may be called from
            // other threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (DateTimeHelper.CheckDateVariant(cToday, CurrentDate, DateVariant.Past))
                {
                    ViewSelector.IsVisible = false;
                    GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    if (DateTimeHelper.CheckDateVariant(cToday, CurrentDate, DateVariant.Future))
                    {
                        this.IsVisible = true;

                        // A positive CurrentDutyTypeID shows the full set of operation buttons.
                        // Otherwise only the insert layout is prepared and the page itself is
                        // hidden.
                        if (((ViewModelPageDispoTime)BindingContext).CurrentDutyTypeID > 0)
                        {
                            SetStateButtons(EStateButtons.ShowOperations);
                        }

                        else
                        {
                            SetStateButtons(EStateButtons.ShowInsert);
                            this.IsVisible = false;
                        }
                    }
                    else
                    {
                        // Example: at 01:30, with the picker on yesterday's date, this branch
                        // applies. The previous day still gets the buttons during the first two
                        // hours after midnight.
                        if (DateTimeHelper.CheckDateVariant(cCurrentTime, new TimeSpan(0, 0, 0), new TimeSpan(2, 0, 0)) &&
                            ((DateTime)txtReportDate.Date).Date == DateTime.Now.AddDays(-1).Date)
                        {
                            this.IsVisible = true;

                            if (((ViewModelPageDispoTime)BindingContext).CurrentDutyTypeID > 0)
                            {
                                SetStateButtons(EStateButtons.ShowOperations);
                            }

                            else
                            {
                                SetStateButtons(EStateButtons.ShowInsert);
                                this.IsVisible = false;
                            }
                        }

                        else
                        {
                            // From 02:00:01 onward only a picker showing today gets the buttons.
                            // Yesterday then falls through to the branch that hides everything.
                            if (DateTimeHelper.CheckDateVariant(cCurrentTime, new TimeSpan(2, 0, 1), new TimeSpan(23, 59, 59)) &&
                                ((DateTime)txtReportDate.Date).Date == DateTime.Now.Date)
                            {
                                this.IsVisible = true;

                                if (((ViewModelPageDispoTime)BindingContext).CurrentDutyTypeID > 0)
                                {
                                    SetStateButtons(EStateButtons.ShowOperations);
                                }

                                else
                                {
                                    SetStateButtons(EStateButtons.ShowInsert);
                                    this.IsVisible = false;
                                }
                            }
                            else
                            {
                                // No branch matched, so the footer state goes to NONE and the
                                // selector, the page and the bottom margin are all cleared.
                                SetFooterButtonState(EStateDispoTime.NONE);
                                ViewSelector.IsVisible = false;
                                this.IsVisible = false;
                                GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 0);
                            }
                        }
                    }
                }
            });
        }

        #region Footer
        /// <summary>
        /// Carries out one footer action. Insert opens the insert dialog and saves its record, then
        /// returns. WZAU and WZAB need a current assignment with a positive Type before a record is
        /// created from it. Other buttons create a record only when none is current. The method may
        /// then turn Stop into StopAndStart, ask about active visits and lunch breaks, and finally
        /// start or stop either through the visit path or the normal path.
        /// </summary>
        private async Task CheckDispoTimeState(EButtonType pButtonType)
        {
            // neuen Zeitblock anlegen
            if (pButtonType == EButtonType.Insert)
            {
                // The dialog opens in DispoTimeAdd mode only when the duty type found for the
                // current record type has ID 2, and in JobAdd mode otherwise. From and to are both
                // the shown day. The last argument is true while a query process is flagged or the
                // activity flow is Running.
                DialogDispoTimeInsert cDialogDispoTimeInsert = new DialogDispoTimeInsert((((ViewModelPageDispoTime)this.BindingContext).GetDutyTypeByID(((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.TimeRecordType).ID == 2) ? EDialogState.DispoTimeAdd : EDialogState.JobAdd, new ViewModelDispoTimeInsert(this.CurrentDate.Date, this.CurrentDate.Date, (((ViewModelPageDispoTime)this.BindingContext).DataFlowQueryProcess || (((ViewModelPageDispoTime)this.BindingContext).DataFlowActivity == EFlowStateProcess.Running))));
                await cDialogDispoTimeInsert.ShowAsync();
                DialogResultEx cResult = (DialogResultEx)cDialogDispoTimeInsert.Result;
                if (!cResult.Result)
                {
                    return;
                }

                // The dialog returns its data as an object array whose first element is the new
                // time record.
                Models.TimeRecord cTimeRecordInsert = (Models.TimeRecord)((object[])cResult.Data)[0];
                DialogResultEx cDialogResultEx = await ((ViewModelPageDispoTime)this.BindingContext).CheckDispoTimeInternet(cTimeRecordInsert, pButtonType, true);
                // A false result from the online check hands the record to
                // StartProgressForInternet. A true result clears the selected cell and reloads the
                // same day.
                if (!cDialogResultEx.Result)
                {
                    await ((ViewModelPageDispoTime)this.BindingContext).StartProgressForInternet(cTimeRecordInsert, pButtonType, null);
                }
                else
                {
                    ((ViewModelPageDispoTime)this.BindingContext).CurrentCell = null;
                    await ReloadPage(CurrentDate);
                }
                return;
            }

            if ((pButtonType == EButtonType.WZAU) || (pButtonType == EButtonType.WZAB))
            {
                // Technischer Besuch oder Fahrtzeit anlegen
                if (this.BindingContext == null || ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime == null || ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.Type <= 0)
                {
                    // Without a binding context, a current assignment or a positive Type nothing
                    // can be created, so only an error is shown and the action ends.
                    DialogMessageEx cDialog1 = new DialogMessageEx(AppResources.DialogError, AppResources.DialogDispoTimeNoType, AppResources.DialogOk, isCancelAvailable: false);
                    await cDialog1.ShowAsync();
                    return;
                }

                await ((ViewModelPageDispoTime)this.BindingContext).CreateTimeRecordFromAssignment(((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime, pButtonType);
            }
            else
            {
                // For every other button a record is created from the assignment only when none is
                // current yet.
                if (((ViewModelPageDispoTime)this.BindingContext).CurrentTimeRecord == null)
                {
                    await ((ViewModelPageDispoTime)this.BindingContext).CreateTimeRecordFromAssignment(((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime, pButtonType);
                }
            }

            // neuen Zeitblock anlegen
            if (pButtonType == EButtonType.Stop && ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.DispoTimes.Count > 0 && ((ViewModelPageDispoTime)this.BindingContext).CurrentTimeRecord.CheckBookingStopIsValid())
            {
                // An assignment that already has dispo times and whose current record passes
                // CheckBookingStopIsValid gets its Stop handled as StopAndStart. That also makes
                // the lunch-break question below appear.
                pButtonType = EButtonType.StopAndStart;
            }
            // Two flags collect the other running entries. Entries are considered when their ID is
            // zero or more, or when the current assignment's own ID is negative, in which case
            // every entry counts. A non-visit entry sets the first flag. A visit entry sets the
            // second flag only when its chosen record passes CheckBookingStopIsValid.
            bool isActiveTimeRecordNeedChange = false;
            bool showActiveVisitAlert = false;
            // gleichzeitige Leistungsdatenaufzeichnungen
            foreach (DispoTime cItem in ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.DispoTimes)
            {
                if (cItem.ID >= 0 || ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.ID < 0)
                {
                    if (!this.IsVisit(cItem.DutyTypeID.ToString(), cItem.DetailDutyType))
                    {
                        isActiveTimeRecordNeedChange = true;
                    }
                    else
                    {
                        // Sorting by whether BookingStop has a value puts records without a stop
                        // (key 0) first, so the first open record is chosen. If every record is
                        // stopped, the first one is taken. An empty list gives null, which does
                        // not raise the alert.
                        Models.TimeRecord visitTimeRecord = cItem.TimeRecords.OrderBy(t => t.BookingStop.HasValue ? 1 : 0).FirstOrDefault();
                        // One active visit in the list is enough to show the alert.
                        showActiveVisitAlert |= visitTimeRecord != null && visitTimeRecord.CheckBookingStopIsValid();
                    }
                }
            }

            // The question appears only when the current record itself passes
            // CheckBookingStopIsValid and at least one flag is set. Cancelling or closing the
            // dialog aborts the whole action before anything is started or stopped.
            if (((ViewModelPageDispoTime)this.BindingContext).CurrentTimeRecord.CheckBookingStopIsValid() && (isActiveTimeRecordNeedChange || showActiveVisitAlert))
            {
                DialogMessageEx cDialogMessageEx = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogActiveVisit, AppResources.DialogOk, AppResources.DialogCancel);
                await cDialogMessageEx.ShowAsync();
                // The buttons are passed as Ok then Cancel, so a true Result means Ok was chosen.
                if (cDialogMessageEx.Result == null || !((DialogResultEx)cDialogMessageEx.Result).Result)
                {
                    return;
                }
            }

            // Abfrage ob Mittags-/Pause verwendet oder ignoriert wird
            bool isBreakTime = false;
            // The lunch-break question is asked only for Stop and StopAndStart. A Yes creates a
            // break record of the default break duration from the settings. Every other button
            // passes null.
            if (pButtonType == EButtonType.Stop || pButtonType == EButtonType.StopAndStart)
            {
                DialogMessageEx cDialog = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogAskIsLunchbreak, AppResources.DialogYes, AppResources.DialogNo);
                await cDialog.ShowAsync();
                isBreakTime = ((DialogResultEx)cDialog.Result).Result;
            }

            // Mittags-/Pausen behandlung
            TimeRecord isBreakTimeTranslated = isBreakTime ? this.CreateBreakTime(this.CurrentDate, ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeSpanSettings.DefaultBreakDuration) : null;

            // Starten/Stoppen
            if (this.IsVisit(((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.DutyTypeID.ToString(), ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.DetailDutyType))
            {
                // For visits, Start maps to EDialogState.Start and every other button type maps to
                // Stop. The record used is the CurrentTimeRecord of the view model held by the
                // assignment, not the page's own CurrentTimeRecord.
                await ((ViewModelPageDispoTime)this.BindingContext).StartStopTimeRecordVisit((EButtonType.Start == pButtonType) ? EDialogState.Start : EDialogState.Stop, ((ViewModelPageDispoTime)((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.ViewModel).CurrentTimeRecord, isBreakTimeTranslated);
            }
            else
            {
                // Non-visit assignments pass the button type unchanged, including StopAndStart.
                await ((ViewModelPageDispoTime)this.BindingContext).StartStopTimeRecord(pButtonType, isBreakTimeTranslated);
            }

            return;
        }

        /// <summary>
        /// Counts as a visit when the duty type text is exactly "1" or the detail type is Visit.
        /// Example: ("1", None) and ("2", Visit) are visits, while ("2", None) is not.
        /// </summary>
        protected bool IsVisit(string pDutyTypeType, EDetailDutyType pDetailDutyType = EDetailDutyType.None)
        {
            return pDutyTypeType == "1" || pDetailDutyType == EDetailDutyType.Visit;
        }

        /// <summary>
        /// Builds a break record of the given number of minutes. It starts at the current time of
        /// day on the given date, after whole days have been moved out of the minutes. Example:
        /// 1500 minutes on the 5th at 10:15 leaves 60 minutes and moves the date to the 6th, giving
        /// 10:15 to 11:15 on the 6th. The record gets ID -1.
        /// </summary>
        protected TimeRecord CreateBreakTime(DateTime pCurrentDate, int pDefaultBreakDuration)
        {
            DateTime cCurrentDate = pCurrentDate.Date;
            int num = pDefaultBreakDuration;
            // Each 1440 minutes is one whole day, taken out of the count and added to the date, so
            // at most 1439 minutes remain for the time span.
            while (num >= 1440)
            {
                num -= 1440;
                cCurrentDate = cCurrentDate.AddDays(1.0);
            }
            // The end is the current time of day plus the remaining minutes; past midnight it
            // falls on the next day.
            TimeSpan timeSpan = DateTime.Now.TimeOfDay.Add(TimeSpan.FromMinutes(num));
            // A zero time span (an end at the very start of the day) is moved to 23:59 instead.
            if (timeSpan == new TimeSpan(0, 0, 0))
            {
                timeSpan = timeSpan.Add(new TimeSpan(23, 59, 0));
            }
            // Example: the 5th at 10:15 with 30 minutes gives a start of 10:15 and an end of
            // 10:45, both on the 5th.
            return new TimeRecord(-1, cCurrentDate.Date + DateTime.Now.TimeOfDay, cCurrentDate.Date + timeSpan, DateTime.Now, true);
        }

        /// <summary>
        /// Stores the new state on the view model first, then maps it to a button layout. NONE and
        /// any state without a case are only stored. That is why SetStateButtons can call this with
        /// NONE without the two methods calling each other again. RUNNING shows the page. It shows
        /// the operation buttons only when the shown day is today, and otherwise on Android only
        /// adds a 50-unit bottom margin.
        /// </summary>
        protected void SetFooterButtonState(EStateDispoTime stateDispotime)
        {
            ((ViewModelPageDispoTime)this.BindingContext).LocalStateDispoTime = stateDispotime;

            switch (stateDispotime)
            {
                case EStateDispoTime.InsertOnly:
                    SetStateButtons(EStateButtons.ShowInsert);
                    break;

                case EStateDispoTime.StartOnly:
                    SetStateButtons(EStateButtons.ShowStart);
                    break;

                case EStateDispoTime.StopOnly:
                    SetStateButtons(EStateButtons.ShowStop);
                    break;

                case EStateDispoTime.RUNNING:
                    this.IsVisible = true;

                    if (CurrentDate.Date == DateTime.Now.Date)
                    {
                        SetStateButtons(EStateButtons.ShowOperations);
                    }
                    else
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 50);
                        }
                    }
                    break;

                case EStateDispoTime.STOPPED:
                    SetStateButtons(EStateButtons.ShowStart);
                    break;
            }
        }

        /// <summary>
        /// Button layouts that SetStateButtons can apply. None hides all footer controls.
        /// </summary>
        protected enum EStateButtons
        {
            None,
            ShowOperations,
            ShowInsert,
            ShowStart,
            ShowStop,
        }

        /// <summary>
        /// Applies a footer layout. When CheckDateVariant does not report DateVariant.Future for
        /// the shown day, a ShowInsert request becomes None, so the ShowInsert case below runs only
        /// for that variant. On Android every layout other than None also gets a 50-unit bottom
        /// margin. Buttons are removed from the first child grid of GridControlJobsPresence and are
        /// not added back anywhere in this class.
        /// </summary>
        protected void SetStateButtons(EStateButtons pState)
        {
            if (!DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.Future))
            {
                if (pState == EStateButtons.ShowInsert)
                {
                    SetFooterButtonState(EStateDispoTime.NONE);
                    GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 0);
                    pState = EStateButtons.None;
                }

                if (Device.RuntimePlatform == Device.Android && pState != EStateButtons.None)
                {
                    GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 50);
                }
            }

            // RemoveAt(1) removes whichever child sits at index 1 at that moment. The Remove calls
            // by reference remove nothing when the button has already been taken out.
            switch (pState)
            {
                // All footer parts become visible, and the page buttons are set to Inactive.
                case EStateButtons.ShowOperations:
                    ViewSelector.IsVisible = true;
                    Line1.IsVisible = true;
                    GridControlJobsWork.IsVisible = true;
                    GridControlJobsPresence.IsVisible = true;
                    SetStatePageButtons(EStatePageButtons.Inactive);
                    break;

                // Only the presence grid stays visible. When the day is not reported as past, the
                // child at index 1 is removed, otherwise the worktime wizard button. The insert
                // button is removed in both cases.
                case EStateButtons.ShowInsert:
                    ViewSelector.IsVisible = false;
                    Line1.IsVisible = false;
                    GridControlJobsWork.IsVisible = false;
                    GridControlJobsPresence.IsVisible = true;

                    if (!DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.Past))
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.RemoveAt(1);
                    }
                    else
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsertWizardWorktime);
                    }
                    ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsert);
                    break;

                // Shows the footer with only the start action: the stop button goes, and the same
                // index or wizard removal as for ShowInsert follows, plus the insert button.
                case EStateButtons.ShowStart:
                    ViewSelector.IsVisible = true;
                    Line1.IsVisible = true;
                    GridControlJobsWork.IsVisible = true;
                    GridControlJobsPresence.IsVisible = true;
                    SetStatePageButtons(EStatePageButtons.StartOnly);
                    ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceStop);
                    if (!DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.Past))
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.RemoveAt(1);
                    }
                    else
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsertWizardWorktime);
                    }
                    ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsert);
                    break;

                // Mirror of ShowStart: the start button is removed instead of the stop button, and
                // the page buttons are set to StopOnly.
                case EStateButtons.ShowStop:
                    ViewSelector.IsVisible = true;
                    Line1.IsVisible = true;
                    GridControlJobsWork.IsVisible = true;
                    GridControlJobsPresence.IsVisible = true;
                    SetStatePageButtons(EStatePageButtons.StopOnly);
                    ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceStart);
                    if (!DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.Past))
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.RemoveAt(1);
                    }
                    else
                    {
                        ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsertWizardWorktime);
                    }
                    ((Grid)GridControlJobsPresence.Children[0]).Children.Remove(ButtonPresenceInsert);
                    break;

                // Hides every footer control, resets the stored footer state to NONE and removes
                // the bottom margin.
                case EStateButtons.None:
                    ViewSelector.IsVisible = false;
                    Line1.IsVisible = false;
                    GridControlJobsWork.IsVisible = false;
                    GridControlJobsPresence.IsVisible = false;
                    SetFooterButtonState(EStateDispoTime.NONE);
                    GridLayoutSchedule.Margin = new Thickness(0, 0, 0, 0);
                    break;
            }
        }
        #endregion

        #region Service Buttons
        /// <summary>
        /// Time of the last accepted tap. It is set when the page is created, so taps in the first
        /// second after that are ignored as well.
        /// </summary>
        private DateTime cLastButtonClick = DateTime.Now;

        /// <summary>
        /// Handles every service button and tells them apart by the button's ClickedEvent. A tap
        /// within 1000 ms of the last accepted one is ignored without updating the timestamp.
        /// Example: taps at 0 ms and 600 ms run only the first, and a tap at 1200 ms runs again.
        /// The order after that is the insert guard, DeleteAll, WizardWorktime, Insert, then every
        /// other action.
        /// </summary>
        protected async void Button_Tapped(object sender, ButtonTapEventArgs e)
        {
            if ((DateTime.Now - cLastButtonClick).TotalMilliseconds < 1000) return;
            else cLastButtonClick = DateTime.Now;

            // An insert is refused while the current record has an ID of zero or less, using a
            // warning that has only an OK button.
            if ((EButtonType)((Button)sender).ClickedEvent == EButtonType.Insert && ((ViewModelPageDispoTime)this.BindingContext).CurrentTimeRecord != null && ((ViewModelPageDispoTime)this.BindingContext).CurrentTimeRecord.ID <= 0)
            {
                DialogMessageEx cDialogMessageEx = new DialogMessageEx(AppResources.Warning, AppResources.DialogWarningInsertDispoTime, AppResources.DialogOk, isCancelAvailable: false);
                await cDialogMessageEx.ShowAsync();
                return;
            }

            // Deleting everything needs a confirmation, and the handler ends here whatever the
            // answer.
            if ((EButtonType)((Button)sender).ClickedEvent == EButtonType.DeleteAll)
            {
                DialogMessageEx cDialogMessageEx2 = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogAskDispoTimeDeleteAll, AppResources.DialogYes, AppResources.DialogNo);
                await cDialogMessageEx2.ShowAsync();
                if (((DialogResultEx)cDialogMessageEx2.Result).Result)
                {
                    await ((ViewModelPageDispoTime)this.BindingContext).DeleteAll();
                }
                return;
            }

            if ((EButtonType)((Button)sender).ClickedEvent == EButtonType.WizardWorktime)
            {
                // For the days reported as DateVariant.None or Past, the worktime lock wizard
                // opens. For any other day a fixed German question asks whether to move the
                // working time, and the checks below run only when the answer is yes.
                if (DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.None)
                    || DateTimeHelper.CheckDateVariant(DateTime.Now.Date, CurrentDate, DateVariant.Past))
                {
                    DialogWorkTimeLockWizard cDialogWorkTimeLockWizard = new DialogWorkTimeLockWizard();
                    await cDialogWorkTimeLockWizard.ShowAsync();
                }
                else
                {
                    DialogMessageEx dialog = new DialogMessageEx("Hinweis", "Arbeitszeit für diesen Tag ummelden?", "Ja", "Nein");

                    await dialog.ShowAsync();
                    if (((DialogResultEx)dialog.Result).Result)
                    {
                        // The operation starts as allowed, and each check can only switch it off,
                        // since every check is combined with &=. The first checks require between
                        // 1 and 24 records that start on the shown day.
                        bool IsOperationPosible = true;
                        string NotPossibleMessage = "";

                        NotPossibleMessage += AppResources.ErrorTimeRecordListNotVisibleTodayNotPossible;
                        IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Count(t => CurrentDate.Date == t.BookingStart.Date) <= 24;
                        IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Count(t => CurrentDate.Date == t.BookingStart.Date) > 0;

                        DateTime CorrectedDateTo = ((ViewModelPageDispoTime)BindingContext).CurrentDate.AddDays(-1).Date;
                        DateTime CorrectedDateFrom = CurrentDate.Date.AddDays(-1).Date;

                        // The query covers only the day before the shown day. Below, only its To
                        // value is read, formatted as dd.MM.yyyy and compared with each record's
                        // start day.
                        RecordingTimesQuery query = new RecordingTimesQuery(((FormsApp)Application.Current).Settings.Employee.ID, CurrentDate.Date.AddDays(-1).Date, CurrentDate.Date.AddDays(-1).Date);

                        // A phone with a connection that is not using WLAN fails with the
                        // online-required text. A WLAN connection and no connection at all both
                        // run the same set of checks.
                        if (Settings.Current.PhoneFeatures.IsWiFiConnected || Settings.Current.PhoneFeatures.IsCellularConnected)
                        {
                            if (((BaseAppService)App.Current).WebServices.IsUsingWLAN)
                            {
                                // When records exist on the day before the shown day, none may
                                // start on the day before the view model's own CurrentDate. The
                                // same check is repeated after this block, and repeating an &=
                                // with the same condition leaves the outcome unchanged.
                                if (((ViewModelPageDispoTime)BindingContext).DataDispoTime.TimeRecords.Any(t => query.To.ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy")))
                                {
                                    // der ermittelte Vortag darf nicht in der aktuellen Woche liegen
                                    IsOperationPosible &= !((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy"));

                                    if (!IsOperationPosible)
                                    {
                                        // The message is replaced whenever the operation is not
                                        // allowed at this point. An earlier failure, such as
                                        // having no records on the shown day, is therefore also
                                        // reported with the already-there text.
                                        NotPossibleMessage = AppResources.ErrorTimeRecordListAlreadyThere;
                                    }

                                    CorrectedDateTo = IsOperationPosible ? ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1) : ((ViewModelPageDispoTime)BindingContext).CurrentDate.AddDays(-2);

                                    // With UseAllSubMainJobs equal to 0, records must also exist
                                    // on the view model's previous day. The not-visible text is
                                    // appended to the message, which is shown only if some check
                                    // failed.
                                    if (IsOperationPosible && ((ViewModelPageDispoTime)BindingContext).DataDispoTime.Settings.UseAllSubMainJobs == 0)
                                    {
                                        NotPossibleMessage += AppResources.ErrorTimeRecordListNotVisible;
                                        IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).Date == t.BookingStart.Date);
                                    }
                                }

                                // der ermittelte Vortag darf nicht in der aktuellen Woche liegen
                                IsOperationPosible &= !((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy"));

                                if (!IsOperationPosible)
                                {
                                    NotPossibleMessage = AppResources.ErrorTimeRecordListAlreadyThere;
                                }

                                CorrectedDateTo = IsOperationPosible ? ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1) : ((ViewModelPageDispoTime)BindingContext).CurrentDate.AddDays(-2);

                                if (IsOperationPosible && ((ViewModelPageDispoTime)BindingContext).DataDispoTime.Settings.UseAllSubMainJobs == 0)
                                {
                                    NotPossibleMessage += AppResources.ErrorTimeRecordListNotVisible;
                                    IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).Date == t.BookingStart.Date);
                                }
                            }
                            else
                            {
                                NotPossibleMessage = AppResources.TimeRecordOnlineRequired;
                                IsOperationPosible = false;
                            }
                        }
                        else
                        {
                            if (((ViewModelPageDispoTime)BindingContext).DataDispoTime.TimeRecords.Any(t => query.To.ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy")))
                            {
                                // der ermittelte Vortag darf nicht in der aktuellen Woche liegen
                                IsOperationPosible &= !((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy"));

                                if (!IsOperationPosible)
                                {
                                    NotPossibleMessage = AppResources.ErrorTimeRecordListAlreadyThere;
                                }

                                CorrectedDateTo = IsOperationPosible ? ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1) : ((ViewModelPageDispoTime)BindingContext).CurrentDate.AddDays(-2);

                                if (IsOperationPosible && ((ViewModelPageDispoTime)BindingContext).DataDispoTime.Settings.UseAllSubMainJobs == 0)
                                {
                                    NotPossibleMessage += AppResources.ErrorTimeRecordListNotVisible;
                                    IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).Date == t.BookingStart.Date);
                                }
                            }

                            // der ermittelte Vortag darf nicht in der aktuellen Woche liegen
                            IsOperationPosible &= !((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).ToString("dd.MM.yyyy") == t.BookingStart.ToString("dd.MM.yyyy"));

                            if (!IsOperationPosible)
                            {
                                NotPossibleMessage = AppResources.ErrorTimeRecordListAlreadyThere;
                            }

                            CorrectedDateTo = IsOperationPosible ? ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1) : ((ViewModelPageDispoTime)BindingContext).CurrentDate.AddDays(-2);

                            if (IsOperationPosible && ((ViewModelPageDispoTime)BindingContext).DataDispoTime.Settings.UseAllSubMainJobs == 0)
                            {
                                NotPossibleMessage += AppResources.ErrorTimeRecordListNotVisible;
                                IsOperationPosible &= ((ViewModelPageDispoTime)this.BindingContext).DataDispoTime.TimeRecords.Any(t => ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1).Date == t.BookingStart.Date);
                            }

                        }

                        // When every check passed, the schedule for the day before the view
                        // model's CurrentDate is requested, and IsLoading is set around the
                        // request.
                        if (IsOperationPosible)
                        {
                            IsLoading = true;

                            ((ViewModelPageDispoTime)this.BindingContext).GetSchedule(new List<DateTime> { ((ViewModelPageDispoTime)this.BindingContext).CurrentDate.AddDays(-1) });

                            IsLoading = false;
                        }
                        else
                        {
                            if (NotPossibleMessage == "")
                            {
                                NotPossibleMessage = AppResources.ErrorTimeRecordListNotVisibleYesterday;
                            }

                            // The dialog shows the text left in the message by the checks above
                            // and has only an OK button.
                            DialogMessageEx cDialogMessageEx2 = new DialogMessageEx(AppResources.DialogError, NotPossibleMessage, AppResources.DialogOk, isCancelAvailable: false);
                            await cDialogMessageEx2.ShowAsync();
                        }
                    }
                }
            }
            else
            {
                if ((EButtonType)((Button)sender).ClickedEvent == EButtonType.Insert)
                {
                    // Without a current assignment, the binding context is replaced by a new view
                    // model for the shown day, so the Insert path below can read an assignment.
                    if (((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime == null) // Null Exception check
                    {
                        this.BindingContext = new ViewModelPageDispoTime(this.CurrentDate, true);
                    }
                    // Duty type 2 skips every choice: Type is set to 0 and the insert dialog opens
                    // directly.
                    if (((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.DutyTypeID == 2)
                    {
                        ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.Type = 0;
                        await CheckDispoTimeState(EButtonType.Insert);
                        return;
                    }

                    // With both WZAU and WZAB enabled, a three-entry selection is shown. Type
                    // becomes 1, or 0 when ENDispolohnmodell is 3, once the user confirms and the
                    // selected entry is checked.
                    if (Settings.Current.Employee.WZAU == 1 && Settings.Current.Employee.WZAB == 1)
                    {
                        DialogQuestion cDialogQuestion = new DialogQuestion(new string[3]
                        {
                        AppResources.SelectionTechnicalVisit + " (WZAU)",
                        AppResources.SelectionRouteTime + " (WZAB)",
                        AppResources.SelectionPerformanceData + " (L1)"
                        });
                        await cDialogQuestion.ShowAsync();
                        if (((DialogResultEx)cDialogQuestion.Result).Result && cDialogQuestion.InputResult.SelectedEntry.Checked)
                        {
                            ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.Type = ((Settings.Current.Employee.ENDispolohnmodell != 3) ? 1 : 0);
                            await CheckDispoTimeState(EButtonType.Insert);
                        }
                    }
                    else
                    {
                        // This branch is reached only when WZAU and WZAB are not both 1, so at
                        // most one of the two questions below appears. With neither flag set, the
                        // tap does nothing.
                        if (Settings.Current.Employee.WZAU == 1)
                        {
                            DialogMessageEx cDialogMessageEx3 = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogAskDispoTimeVisit, AppResources.DialogYes, AppResources.DialogNo);
                            await cDialogMessageEx3.ShowAsync();
                            if (((DialogResultEx)cDialogMessageEx3.Result).Result)
                            {
                                ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.Type = ((Settings.Current.Employee.ENDispolohnmodell != 3) ? 1 : 0);
                                await CheckDispoTimeState(EButtonType.Insert);
                            }
                        }

                        if (Settings.Current.Employee.WZAB == 1)
                        {

                            // The route-time question always sets Type to 0 before inserting. The
                            // visit question above uses the same ENDispolohnmodell rule as the
                            // three-entry selection.
                            DialogMessageEx cDialogMessageEx4 = new DialogMessageEx(AppResources.DialogQuestion, AppResources.DialogAskDispoTimeWay, AppResources.DialogYes, AppResources.DialogNo);
                            await cDialogMessageEx4.ShowAsync();

                            if (cDialogMessageEx4.Result != null && ((DialogResultEx)cDialogMessageEx4.Result).Result)
                            {
                                ((ViewModelPageDispoTime)this.BindingContext).CurrentDispoTime.Type = 0;

                                await CheckDispoTimeState(EButtonType.Insert);
                            }
                        }
                    }
                }
                else
                {
                    // Every other button goes straight to CheckDispoTimeState, except
                    // StopAndStart, which runs as a Stop followed by a Start.
                    EButtonType cButtonType = (EButtonType)((Button)sender).ClickedEvent;
                    if (cButtonType != EButtonType.StopAndStart)
                    {
                        await CheckDispoTimeState(cButtonType);
                        return;
                    }

                    await CheckDispoTimeState(EButtonType.Stop);

                    // Thread.Sleep blocks the thread the handler is running on for 500 ms between
                    // the stop and the start, and again after the start.
                    Thread.Sleep(500);

                    await CheckDispoTimeState(EButtonType.Start);

                    Thread.Sleep(500);
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes the job of the first selected grid row to the view model. The row's ID is looked
        /// up in JobsForEdit. With no selection or no matching ID, null is passed.
        /// </summary>
        protected async void NewWorkData_Tapped(object sender, ButtonTapEventArgs e)
        {
            var grid = GridDispoTime.SelectedItems;

            Models.Job Job = null;

            if (grid != null)
            {
                if (grid.Count > 0)
                {
                    var ID = ((Models.Job)grid[0]).ID;
                    Job = ((ViewModelPageDispoTime)BindingContext).JobsForEdit.FirstOrDefault(t => t.ID == ID);
                }
            }

            await ((ViewModelPageDispoTime)BindingContext).NewWorkData(Job);
        }

        #region Label View

        /// <summary>
        /// Switches between the list view and the schedule view. The flag is read through the type
        /// name, so all pages share it. Each branch swaps the button texts, shows or hides the
        /// schedule title and the control grids, and swaps which button is filled with the theme
        /// color and which is white.
        /// </summary>
        protected void OnChangedView(object sender, EventArgs e)
        {
            if (ViewModelPageDispoTime.IsListView)
            {
                ViewModelPageDispoTime.IsListView = false;

                ButtonViewJobsWork.Text = AppResources.Activities;
                ButtonViewJobsPresence.Text = AppResources.View;
                TitleScheduleLayout.IsVisible = true;
                GridControlJobsWork.IsVisible = true;
                GridControlJobsPresence.IsVisible = true;

                ButtonViewJobsWork.BackgroundColor = Color.White;
                ButtonViewJobsWork.BorderColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsWork.TextColor = Color.Black;
                ButtonViewJobsWork.FontSize = FontSize.FromSettings();

                ButtonViewJobsPresence.BackgroundColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsPresence.BorderColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsPresence.TextColor = Color.White;
                ButtonViewJobsPresence.FontSize = FontSize.FromSettings();
            }
            else
            {
                ViewModelPageDispoTime.IsListView = true;

                ButtonViewJobsWork.Text = AppResources.View;
                ButtonViewJobsPresence.Text = AppResources.Schedule;
                TitleScheduleLayout.IsVisible = false;
                GridControlJobsWork.IsVisible = false;
                GridControlJobsPresence.IsVisible = false;

                ButtonViewJobsWork.BackgroundColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsWork.BorderColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsWork.TextColor = Color.White;
                ButtonViewJobsWork.FontSize = FontSize.FromSettings();

                ButtonViewJobsPresence.BackgroundColor = Color.White;
                ButtonViewJobsPresence.BorderColor = (Color)FormsApp.Current.Resources["ZALDETEC_Management"];
                ButtonViewJobsPresence.TextColor = Color.Black;
                ButtonViewJobsPresence.FontSize = FontSize.FromSettings();
            }
        }
        #endregion

        /// <summary>
        /// Picks a row template. A null item gets the header template. HeaderFooterData gets the
        /// header template only when HeaderLBL64 equals the literal "Hauptbezeichnung", and
        /// otherwise ends up with the footer template whichever way the FooterLBL64 test goes.
        /// Items whose type is exactly Models.DispoTime get the item template. Anything else,
        /// including subclasses, gets the footer template.
        /// </summary>
        public class DispoTimeItemTemplateSelector : DataTemplateSelector
        {
            public DataTemplate DispoTimeHeader { get; set; }
            public DataTemplate DispoTimeItem { get; set; }
            public DataTemplate DispoTimeFooter { get; set; }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                if (item != null)
                {
                    if (item.GetType() == typeof(HeaderFooterData))
                    {
                        if (((HeaderFooterData)item).HeaderLBL64 == "Hauptbezeichnung")
                            return DispoTimeHeader;
                        else if (((HeaderFooterData)item).FooterLBL64 != "")
                            return DispoTimeFooter;
                    }
                    else if (item.GetType() == typeof(Models.DispoTime))
                        return DispoTimeItem;
                }
                else
                {
                    return DispoTimeHeader;
                }

                return DispoTimeFooter;
            }
        }

        /// <summary>
        /// Chooses by exact runtime type. HeaderFooterData gets the header template,
        /// Models.DispoTime gets the row template, and any other type gets null. The item must not
        /// be null, because GetType is called on it first.
        /// </summary>
        public class SettingDataTemplateSelector : DataTemplateSelector
        {
            public DataTemplate DispoTimeHeader { get; set; }
            public DataTemplate DispoTimeRow { get; set; }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                if (item.GetType() == typeof(HeaderFooterData))
                {
                    return DispoTimeHeader;
                }
                else if (item.GetType() == typeof(Models.DispoTime))
                {
                    return DispoTimeRow;
                }

                return null;
            }
        }
    }
}
