// Stand-in for Syncfusion's SfComboBox (Syncfusion.SfComboBox.XForms): keeps its source, selection and text and raises SelectionChanged.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty = Bp.Of<SfComboBox, IEnumerable>(nameof(DataSource));
        public static readonly BindableProperty ComboBoxSourceProperty = Bp.Of<SfComboBox, IEnumerable>(nameof(ComboBoxSource));
        public static readonly BindableProperty DisplayMemberPathProperty = Bp.Of<SfComboBox, string>(nameof(DisplayMemberPath));
        public static readonly BindableProperty SelectedItemProperty = Bp.Of<SfComboBox, object>(nameof(SelectedItem), null, (c, o, n) => c.OnSelectedItemChanged(n));
        public static readonly BindableProperty SelectedIndexProperty = Bp.Of<SfComboBox, int>(nameof(SelectedIndex), -1, (c, o, n) => c.OnSelectedIndexChanged(n));
        public static readonly BindableProperty SelectedValueProperty = Bp.Of<SfComboBox, object>(nameof(SelectedValue));
        public static readonly BindableProperty TextProperty = Bp.Of<SfComboBox, string>(nameof(Text), "");
        public static readonly BindableProperty IsEditableModeProperty = Bp.Of<SfComboBox, bool>(nameof(IsEditableMode));
        public static readonly BindableProperty ShowClearButtonProperty = Bp.Of<SfComboBox, bool>(nameof(ShowClearButton), true);
        public static readonly BindableProperty DropDownTextSizeProperty = Bp.Of<SfComboBox, double>(nameof(DropDownTextSize), 14);
        public static readonly BindableProperty TextSizeProperty = Bp.Of<SfComboBox, double>(nameof(TextSize), 14);
        public static readonly BindableProperty DropDownItemHeightProperty = Bp.Of<SfComboBox, double>(nameof(DropDownItemHeight), 40);
        public static readonly BindableProperty ShowBorderProperty = Bp.Of<SfComboBox, bool>(nameof(ShowBorder), true);
        public static readonly BindableProperty TextColorProperty = Bp.Of<SfComboBox, Color>(nameof(TextColor), Color.Default);
        public static readonly BindableProperty BorderColorProperty = Bp.Of<SfComboBox, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty WatermarkTextProperty = Bp.Of<SfComboBox, string>(nameof(WatermarkText));

        private bool _syncing;

        /// <summary>The items to choose from; the getter gives back the instance that was set.</summary>
        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        /// <summary>The older name for the items source, used when DataSource is not set.</summary>
        public IEnumerable ComboBoxSource { get => (IEnumerable)GetValue(ComboBoxSourceProperty); set => SetValue(ComboBoxSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsEditableMode { get => (bool)GetValue(IsEditableModeProperty); set => SetValue(IsEditableModeProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public double DropDownTextSize { get => (double)GetValue(DropDownTextSizeProperty); set => SetValue(DropDownTextSizeProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public double DropDownItemHeight { get => (double)GetValue(DropDownItemHeightProperty); set => SetValue(DropDownItemHeightProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public string WatermarkText { get => (string)GetValue(WatermarkTextProperty); set => SetValue(WatermarkTextProperty, value); }

        /// <summary>Raised whenever the selected item changes, also when code sets SelectedItem or SelectedIndex.</summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>Clears the selection and the text.</summary>
        public void Clear()
        {
            SelectedItem = null;
            Text = "";
        }

        /// <summary>The text shown for an item: its DisplayMemberPath property, else the item itself.</summary>
        private string GetDisplayText(object item)
        {
            object value = item == null || string.IsNullOrEmpty(DisplayMemberPath) ? item : item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item);
            return value?.ToString() ?? "";
        }

        private IEnumerable Items => DataSource ?? ComboBoxSource ?? Enumerable.Empty<object>();

        private void OnSelectedItemChanged(object item)
        {
            _syncing = true;
            SelectedIndex = item == null ? -1 : Items.Cast<object>().ToList().IndexOf(item);
            _syncing = false;
            Text = GetDisplayText(item);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }

        private void OnSelectedIndexChanged(int index)
        {
            if (!_syncing)
                SelectedItem = index < 0 ? null : Items.Cast<object>().ElementAtOrDefault(index);
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value) { Value = value; }
        public object Value { get; }
    }
}
