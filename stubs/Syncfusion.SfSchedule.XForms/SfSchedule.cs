// Stand-in for Syncfusion's SfSchedule (Syncfusion.SfSchedule.XForms): keeps the appointments and the visible dates of its view and raises its events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public enum ScheduleView { DayView, WeekView, WorkWeekView, MonthView }
    public enum AppointmentDisplayMode { Appointment }

    public class SfSchedule : View
    {
        public static readonly BindableProperty ScheduleViewProperty = Bp.Of<SfSchedule, ScheduleView>(nameof(ScheduleView), ScheduleView.WeekView, (s, o, n) => { if (s._visibleDates != null) s.ShowDates(s._date); });
        public static readonly BindableProperty DataSourceProperty = Bp.Of<SfSchedule, IEnumerable>(nameof(DataSource));
        public static readonly BindableProperty AppointmentTemplateProperty = Bp.Of<SfSchedule, DataTemplate>(nameof(AppointmentTemplate));
        public static readonly BindableProperty HeaderStyleProperty = Bp.Of<SfSchedule, HeaderStyle>(nameof(HeaderStyle));
        public static readonly BindableProperty HeaderHeightProperty = Bp.Of<SfSchedule, double>(nameof(HeaderHeight), 50);
        public static readonly BindableProperty CurrentTimeIndicatorColorProperty = Bp.Of<SfSchedule, Color>(nameof(CurrentTimeIndicatorColor), Color.Default);

        // null until the schedule has shown dates (its first move); _date is the date it was last moved to
        private List<DateTime> _visibleDates;
        private DateTime _date = DateTime.Today;

        public ScheduleView ScheduleView { get => (ScheduleView)GetValue(ScheduleViewProperty); set => SetValue(ScheduleViewProperty, value); }
        /// <summary>The appointments (ScheduleAppointment); the getter gives back the instance that was set.</summary>
        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        /// <summary>Built per appointment with the appointment as BindingContext.</summary>
        public DataTemplate AppointmentTemplate { get => (DataTemplate)GetValue(AppointmentTemplateProperty); set => SetValue(AppointmentTemplateProperty, value); }
        public HeaderStyle HeaderStyle { get => (HeaderStyle)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public Color CurrentTimeIndicatorColor { get => (Color)GetValue(CurrentTimeIndicatorColorProperty); set => SetValue(CurrentTimeIndicatorColorProperty, value); }
        public bool ShowCurrentTimeIndicator { get; set; }
        /// <summary>1 = Sunday, 2 = Monday, ...</summary>
        public int FirstDayOfWeek { get; set; } = 1;
        public double TimeIntervalHeight { get; set; }
        public string Locale { get; set; }
        public ViewHeaderStyle ViewHeaderStyle { get; set; } = new ViewHeaderStyle();
        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();
        public WeekViewSettings WeekViewSettings { get; } = new WeekViewSettings();
        public WorkWeekViewSettings WorkWeekViewSettings { get; } = new WorkWeekViewSettings();
        public DayViewSettings DayViewSettings { get; } = new DayViewSettings();

        /// <summary>The dates the current view shows.</summary>
        public List<DateTime> VisibleDates => _visibleDates ?? DatesAround(_date);

        /// <summary>Moves the view to the given date, raising VisibleDatesChangedEvent if the range changes (or is shown first).</summary>
        public DateTime MoveToDate { set => ShowDates(value); }

        public event EventHandler<CellTappedEventArgs> CellTapped;
        public event EventHandler<VisibleDatesChangedEventArgs> VisibleDatesChangedEvent;

        /// <summary>Shows the range around the date, raising VisibleDatesChangedEvent if the range changes.</summary>
        public void NavigateTo(DateTime date) => ShowDates(date);

        public void SuspendAppointmentUpdate() { }
        public void ResumeAppointmentUpdate() { }

        /// <summary>The appointments of DataSource that overlap the range from start to end.</summary>
        public IEnumerable<ScheduleAppointment> GetVisibleAppointments(DateTime start, DateTime end)
            => (DataSource ?? Enumerable.Empty<ScheduleAppointment>()).OfType<ScheduleAppointment>().Where(a => a.StartTime <= end && a.EndTime >= start).ToList();

        /// <summary>A tap on an appointment (null: on an empty cell) as the renderer reports it.</summary>
        public void SendCellTapped(ScheduleAppointment appointment) => CellTapped?.Invoke(this, new CellTappedEventArgs(appointment));

        /// <summary>The user swipes to the range of the current view around the given date.</summary>
        public void SendVisibleDatesChanged(DateTime date) => ShowDates(date);

        /// <summary>Shows the range of the current view around the date; a change of ScheduleView shows it anew.</summary>
        private void ShowDates(DateTime date)
        {
            _date = date;
            var dates = DatesAround(date);
            if (_visibleDates != null && dates.SequenceEqual(_visibleDates)) return;
            _visibleDates = dates;
            VisibleDatesChangedEvent?.Invoke(this, new VisibleDatesChangedEventArgs(dates));
        }

        private List<DateTime> DatesAround(DateTime date)
        {
            date = date.Date;
            DateTime weekStart(DateTime d) => d.AddDays(-(((int)d.DayOfWeek - (FirstDayOfWeek - 1) + 7) % 7));
            switch (ScheduleView)
            {
                case ScheduleView.DayView:
                    return new List<DateTime> { date };
                case ScheduleView.MonthView:
                    DateTime first = weekStart(new DateTime(date.Year, date.Month, 1));
                    return Enumerable.Range(0, 42).Select(i => first.AddDays(i)).ToList();
                default:
                    DateTime start = weekStart(date);
                    var week = Enumerable.Range(0, 7).Select(i => start.AddDays(i));
                    if (ScheduleView == ScheduleView.WorkWeekView)
                        week = week.Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday);
                    return week.ToList();
            }
        }
    }

    public class ScheduleAppointment
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Notes { get; set; }
        public Color Color { get; set; }
        public bool IsAllDay { get; set; }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment> { }

    public class HeaderStyle
    {
        public double FontSize { get; set; }
    }

    public class ViewHeaderStyle
    {
        public Color CurrentDateTextColor { get; set; }
        public Color CurrentDayTextColor { get; set; }
    }

    public class MonthViewSettings
    {
        public Color TodayBackground { get; set; }
        public AppointmentDisplayMode AppointmentDisplayMode { get; set; }
    }

    public class LabelSettings
    {
        public string TimeFormat { get; set; }
    }

    // The hours the day, week and work-week views show.
    public abstract class TimeViewSettings
    {
        public double StartHour { get; set; }
        public double WorkStartHour { get; set; }
        public double WorkEndHour { get; set; }
        public double EndHour { get; set; } = 24;
        public Color AllDayAppointmentLayoutColor { get; set; }
    }

    public class DayViewSettings : TimeViewSettings
    {
        public LabelSettings DayLabelSettings { get; } = new LabelSettings();
    }

    public class WeekViewSettings : TimeViewSettings
    {
        public bool ShowAllDay { get; set; }
        public LabelSettings WeekLabelSettings { get; } = new LabelSettings();
    }

    public class WorkWeekViewSettings : TimeViewSettings
    {
        public bool ShowAllDay { get; set; }
        public LabelSettings WorkWeekLabelSettings { get; } = new LabelSettings();
    }

    public class CellTappedEventArgs : EventArgs
    {
        public CellTappedEventArgs(object appointment) { Appointment = appointment; }
        public object Appointment { get; }
    }

    public class VisibleDatesChangedEventArgs : EventArgs
    {
        public VisibleDatesChangedEventArgs(List<DateTime> visibleDates) { this.visibleDates = visibleDates; }
        public List<DateTime> visibleDates { get; }
    }
}
