// Stand-in for Syncfusion's SfDataGrid columns (Syncfusion.SfDataGrid.XForms): a column shows the row property named by MappingName.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty IsHiddenProperty = Bp.Of<GridColumn, bool>(nameof(IsHidden));
        public static readonly BindableProperty HeaderFontAttributeProperty = Bp.Of<GridColumn, FontAttributes>(nameof(HeaderFontAttribute));
        public static readonly BindableProperty HeaderTextProperty = Bp.Of<GridColumn, string>(nameof(HeaderText));
        public static readonly BindableProperty MappingNameProperty = Bp.Of<GridColumn, string>(nameof(MappingName));
        public static readonly BindableProperty TextAlignmentProperty = Bp.Of<GridColumn, TextAlignment>(nameof(TextAlignment));
        public static readonly BindableProperty WidthProperty = Bp.Of<GridColumn, double>(nameof(Width), double.NaN);
        public static readonly BindableProperty HeaderTemplateProperty = Bp.Of<GridColumn, DataTemplate>(nameof(HeaderTemplate));
        public static readonly BindableProperty ColumnSizerProperty = Bp.Of<GridColumn, ColumnSizer>(nameof(ColumnSizer));
        public static readonly BindableProperty MaximumWidthProperty = Bp.Of<GridColumn, double>(nameof(MaximumWidth), double.NaN);
        public static readonly BindableProperty MinimumWidthProperty = Bp.Of<GridColumn, double>(nameof(MinimumWidth), double.NaN);
        public static readonly BindableProperty HeaderTextAlignmentProperty = Bp.Of<GridColumn, TextAlignment>(nameof(HeaderTextAlignment));

        public bool IsHidden { get => (bool)GetValue(IsHiddenProperty); set => SetValue(IsHiddenProperty, value); }
        public FontAttributes HeaderFontAttribute { get => (FontAttributes)GetValue(HeaderFontAttributeProperty); set => SetValue(HeaderFontAttributeProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public string MappingName { get => (string)GetValue(MappingNameProperty); set => SetValue(MappingNameProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public ColumnSizer ColumnSizer { get => (ColumnSizer)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public double MaximumWidth { get => (double)GetValue(MaximumWidthProperty); set => SetValue(MaximumWidthProperty, value); }
        public double MinimumWidth { get => (double)GetValue(MinimumWidthProperty); set => SetValue(MinimumWidthProperty, value); }
        public TextAlignment HeaderTextAlignment { get => (TextAlignment)GetValue(HeaderTextAlignmentProperty); set => SetValue(HeaderTextAlignmentProperty, value); }

        /// <summary>Built per row with the row item as BindingContext; without it the cell shows the mapped value as text.</summary>
        public DataTemplate CellTemplate { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
        public bool LoadUIView { get; set; }
    }

    public class GridTextColumn : GridColumn { }
    public class GridTemplateColumn : GridColumn { }
    /// <summary>
    /// GridNumericColumn adds nothing to GridColumn here, unlike SfDataGrid's, which formats the
    /// mapped value as a number.
    /// </summary>
    public class GridNumericColumn : GridColumn { }
}
