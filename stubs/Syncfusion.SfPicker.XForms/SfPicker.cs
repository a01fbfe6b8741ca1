// Stand-in for Syncfusion's SfDatePicker and SfTimePicker (Syncfusion.SfPicker.XForms): keep the chosen value and raise the change events.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    public enum PickerMode { Dialog }
    public enum DateFormat { dd_MM_yyyy, MMM_yyyy, MM_yyyy }
    public enum TimeFormat { h_mm_tt }

    /// <summary>With PickerMode Dialog the picker shows nothing and takes no input until IsOpen is true.</summary>
    public class SfPicker : View
    {
        public static readonly BindableProperty IsOpenProperty = Bp.Of<SfPicker, bool>(nameof(IsOpen));
        public static readonly BindableProperty PickerModeProperty = Bp.Of<SfPicker, PickerMode>(nameof(PickerMode));
        public static readonly BindableProperty HeaderTextProperty = Bp.Of<SfPicker, string>(nameof(HeaderText));
        public static readonly BindableProperty ShowHeaderProperty = Bp.Of<SfPicker, bool>(nameof(ShowHeader), true);
        public static readonly BindableProperty ShowFooterProperty = Bp.Of<SfPicker, bool>(nameof(ShowFooter), true);
        public static readonly BindableProperty FooterViewProperty = Bp.Of<SfPicker, View>(nameof(FooterView));

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public PickerMode PickerMode { get => (PickerMode)GetValue(PickerModeProperty); set => SetValue(PickerModeProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        /// <summary>Shown in the dialog's footer (the app puts a button there).</summary>
        public View FooterView { get => (View)GetValue(FooterViewProperty); set => SetValue(FooterViewProperty, value); }
        public double FooterHeight { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public FontAttributes ColumnHeaderFontAttribute { get; set; }
    }

    public class SfDatePicker : SfPicker
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(SfDatePicker),
            defaultValueCreator: b => DateTime.Today,
            propertyChanged: (b, o, n) => ((SfDatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs(o, n)));

        /// <summary>Setting it, in code or from the dialog, raises DateSelected.</summary>
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateFormat Format { get; set; }
        public string DayHeaderText { get; set; }
        public string MonthHeaderText { get; set; }
        public string YearHeaderText { get; set; }

        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class SfTimePicker : SfPicker
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(SfTimePicker),
            defaultValueCreator: b => new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0),
            propertyChanged: (b, o, n) => ((SfTimePicker)b).TimeChanged?.Invoke(b, new TimeChangedEventArgs(o, n)));

        /// <summary>Setting it, in code or from the dialog, raises TimeChanged.</summary>
        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
        public TimeFormat Format { get; set; }
        public string HourHeaderText { get; set; }
        public string MinutesHeaderText { get; set; }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;
        public event EventHandler<TimeChangedEventArgs> TimeSelected;

        /// <summary>The user confirms a time in the open dialog: Time takes it, TimeSelected is raised and the dialog closes.</summary>
        public void SendTimeSelected(TimeSpan time)
        {
            TimeSpan old = Time;
            Time = time;
            TimeSelected?.Invoke(this, new TimeChangedEventArgs(old, time));
            IsOpen = false;
        }
    }

    public class TimeChangedEventArgs : EventArgs
    {
        public TimeChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }
}
