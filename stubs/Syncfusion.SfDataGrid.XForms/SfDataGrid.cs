// Stand-in for Syncfusion's SfDataGrid (Syncfusion.SfDataGrid.XForms): holds items, columns, sorting and selection and raises the grid events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { Star, Auto, LastColumnFill }
    public enum SelectionUnit { Row }
    public enum SelectionMode { None }
    public enum GroupingMode { Single }
    public enum VerticalOverScrollMode { None }
    public enum GridLinesVisibility { None, Horizontal }

    /// <summary>Row 0 is the header row, data rows count from 1.</summary>
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    public class SfDataGrid : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SfDataGrid, object>(nameof(ItemsSource));
        public static readonly BindableProperty HeaderRowHeightProperty = Bp.Of<SfDataGrid, double>(nameof(HeaderRowHeight), 40);
        public static readonly BindableProperty ColumnSizerProperty = Bp.Of<SfDataGrid, ColumnSizer>(nameof(ColumnSizer));
        public static readonly BindableProperty AutoGenerateColumnsProperty = Bp.Of<SfDataGrid, bool>(nameof(AutoGenerateColumns), true);
        public static readonly BindableProperty SelectionUnitProperty = Bp.Of<SfDataGrid, SelectionUnit>(nameof(SelectionUnit));
        public static readonly BindableProperty AllowEditingProperty = Bp.Of<SfDataGrid, bool>(nameof(AllowEditing));
        public static readonly BindableProperty RowHeightProperty = Bp.Of<SfDataGrid, double>(nameof(RowHeight), 50);
        public static readonly BindableProperty SelectionModeProperty = Bp.Of<SfDataGrid, SelectionMode>(nameof(SelectionMode));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = Bp.Of<SfDataGrid, bool>(nameof(HorizontalScrollBarVisibility), true);

        private object _selectedItem;
        private int _selectedIndex = -1;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public double HeaderRowHeight { get => (double)GetValue(HeaderRowHeightProperty); set => SetValue(HeaderRowHeightProperty, value); }
        public ColumnSizer ColumnSizer { get => (ColumnSizer)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public bool AutoGenerateColumns { get => (bool)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public SelectionUnit SelectionUnit { get => (SelectionUnit)GetValue(SelectionUnitProperty); set => SetValue(SelectionUnitProperty, value); }
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool HorizontalScrollBarVisibility { get => (bool)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public ObservableCollection<SortColumnDescription> SortColumnDescriptions { get; } = new ObservableCollection<SortColumnDescription>();
        public ObservableCollection<GroupColumnDescription> GroupColumnDescriptions { get; } = new ObservableCollection<GroupColumnDescription>();
        public DataGridStyle GridStyle { get; set; } = new DataGridStyle();
        public bool IsBusy { get; set; }
        public bool AllowPullToRefresh { get; set; }
        public ICommand PullToRefreshCommand { get; set; }
        public string GroupCaptionTextFormat { get; set; }
        public GroupingMode GroupingMode { get; set; }
        public bool ShowColumnWhenGrouped { get; set; }
        public int FrozenColumnsCount { get; set; }
        public VerticalOverScrollMode VerticalOverScrollMode { get; set; }
        public GridLinesVisibility GridLinesVisibility { get; set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set { _selectedItem = value; _selectedIndex = value == null ? -1 : Records().IndexOf(value) + 1; OnPropertyChanged(); }
        }

        /// <summary>The row index of the selected row (data rows from 1).</summary>
        public int SelectedIndex { get => _selectedIndex; set => SelectedItem = GetRecordAtRowIndex(value); }

        public event EventHandler<GridTappedEventArgs> GridTapped;
        public event EventHandler<GridLongPressedEventArgs> GridLongPressed;
        /// <summary>
        /// Nothing in this stub raises QueryCellStyle, so its handlers never run, unlike
        /// SfDataGrid, which raises it as it styles each cell.
        /// </summary>
        public event EventHandler<QueryCellStyleEventArgs> QueryCellStyle;

        /// <summary>Tells the views watching ItemsSource to read it again.</summary>
        public void Refresh() => OnPropertyChanged(nameof(ItemsSource));

        /// <summary>The item shown in a data row (from 1), in the order grouping and sorting give; null for the header and rows past the end.</summary>
        public object GetRecordAtRowIndex(int rowIndex)
        {
            List<object> records = Records();
            return rowIndex >= 1 && rowIndex <= records.Count ? records[rowIndex - 1] : null;
        }

        /// <summary>A tap on a row (0 = header) as the renderer reports it; a data row becomes the selected item.</summary>
        public void SendGridTapped(int rowIndex)
        {
            object item = GetRecordAtRowIndex(rowIndex);
            // A tap on a data row selects it whatever SelectionMode is, unlike SfDataGrid, where
            // SelectionMode None keeps taps from selecting.
            if (item != null) SelectedItem = item;
            // The column index is always 0 here, unlike SfDataGrid, which reports the column that
            // was tapped. SendGridLongPressed does the same.
            GridTapped?.Invoke(this, new GridTappedEventArgs(new RowColumnIndex(rowIndex, 0), item));
        }

        /// <summary>A long press on a row (0 = header) as the renderer reports it.</summary>
        public void SendGridLongPressed(int rowIndex)
            => GridLongPressed?.Invoke(this, new GridLongPressedEventArgs(new RowColumnIndex(rowIndex, 0), GetRecordAtRowIndex(rowIndex)));

        private List<object> Records()
        {
            IEnumerable<object> items = (ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            IOrderedEnumerable<object> sorted = null;
            // Every group column and sort column orders the rows ascending, because SortDirection
            // is ignored here. SfDataGrid sorts descending when asked. Grouping here only orders
            // the records and adds no caption rows, so each row index maps to one record. In
            // SfDataGrid, group caption rows also take row indexes.
            foreach (string name in GroupColumnDescriptions.Select(g => g.ColumnName).Concat(SortColumnDescriptions.Select(s => s.ColumnName)))
                sorted = sorted == null ? items.OrderBy(o => ValueOf(o, name)) : sorted.ThenBy(o => ValueOf(o, name));
            return (sorted ?? items).ToList();
        }

        private static object ValueOf(object item, string name) => name == null ? null : item?.GetType().GetProperty(name)?.GetValue(item);
    }

    public class GridTappedEventArgs : EventArgs
    {
        public GridTappedEventArgs(RowColumnIndex rowColumnIndex, object rowData) { RowColumnIndex = rowColumnIndex; RowData = rowData; }
        public RowColumnIndex RowColumnIndex { get; }
        public object RowData { get; }
    }

    public class GridLongPressedEventArgs : EventArgs
    {
        public GridLongPressedEventArgs(RowColumnIndex rowColumnIndex, object rowData) { RowColumnIndex = rowColumnIndex; RowData = rowData; }
        public RowColumnIndex RowColumnIndex { get; }
        public object RowData { get; }
    }

    public class ConditionalStyle
    {
        public Color BackgroundColor { get; set; } = Color.Default;
    }

    public class QueryConditionalStyleEventArgs : EventArgs
    {
        public QueryConditionalStyleEventArgs(int rowIndex, object rowData) { RowIndex = rowIndex; RowData = rowData; }
        public int RowIndex { get; }
        public object RowData { get; }
        public bool Handled { get; set; }
    }

    public class QueryCellStyleEventArgs : QueryConditionalStyleEventArgs
    {
        public QueryCellStyleEventArgs(int rowIndex, object rowData, int columnIndex, GridColumn column, object cellValue) : base(rowIndex, rowData)
        {
            ColumnIndex = columnIndex; Column = column; CellValue = cellValue;
        }
        public int ColumnIndex { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public ConditionalStyle Style { get; } = new ConditionalStyle();
    }

    public class SortColumnDescription
    {
        public string ColumnName { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
    }

    /// <summary>The grid's colours; the app overrides these methods.</summary>
    public class DataGridStyle
    {
        public virtual Color GetHeaderBackgroundColor() => Color.Default;
        public virtual Color GetBorderColor() => Color.Default;
        public virtual Color GetHeaderBorderColor() => Color.Default;
        public virtual Color GetHeaderForegroundColor() => Color.Default;
        public virtual Color GetSelectionBackgroundColor() => Color.Default;
        public virtual Color GetSelectionForegroundColor() => Color.Default;
        public virtual GridLinesVisibility GetGridLinesVisibility() => GridLinesVisibility.Horizontal;
        public virtual ImageSource GetHeaderSortIndicatorUp() => null;
        public virtual Color GetCaptionSummaryRowBackgroundColor(Group group) => Color.Default;
        public virtual Color GetCaptionSummaryRowForegroundColor() => Color.Default;
        public virtual Color GetStackedHeaderBackgroundColor(int rowIndex) => Color.Default;
    }
}
