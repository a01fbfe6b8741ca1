// Stand-in for Syncfusion's SfTextInputLayout (Syncfusion.Core.XForms): a labelled container whose content is the input view.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { None, Outlined }

    /// <summary>
    /// Hint, outline and stroke values are only stored here and nothing draws them, whereas
    /// Syncfusion's control shows the hint and the outlined border.
    /// </summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty HintProperty = Bp.Of<SfTextInputLayout, string>(nameof(Hint));
        public static readonly BindableProperty ContainerTypeProperty = Bp.Of<SfTextInputLayout, ContainerType>(nameof(ContainerType));
        public static readonly BindableProperty ReserveSpaceForAssistiveLabelsProperty = Bp.Of<SfTextInputLayout, bool>(nameof(ReserveSpaceForAssistiveLabels), true);
        public static readonly BindableProperty UnfocusedColorProperty = Bp.Of<SfTextInputLayout, Color>(nameof(UnfocusedColor), Color.Default);
        public static readonly BindableProperty FocusedStrokeWidthProperty = Bp.Of<SfTextInputLayout, double>(nameof(FocusedStrokeWidth), 2);
        public static readonly BindableProperty UnfocusedStrokeWidthProperty = Bp.Of<SfTextInputLayout, double>(nameof(UnfocusedStrokeWidth), 1);
        public static readonly BindableProperty EnableHintAnimationProperty = Bp.Of<SfTextInputLayout, bool>(nameof(EnableHintAnimation), true);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = Bp.Of<SfTextInputLayout, bool>(nameof(EnablePasswordVisibilityToggle));

        /// <summary>The hosted Entry, Editor, Label or combo box.</summary>
        public View InputView { get => Content; set => Content = value; }
        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public bool ReserveSpaceForAssistiveLabels { get => (bool)GetValue(ReserveSpaceForAssistiveLabelsProperty); set => SetValue(ReserveSpaceForAssistiveLabelsProperty, value); }
        public Color UnfocusedColor { get => (Color)GetValue(UnfocusedColorProperty); set => SetValue(UnfocusedColorProperty, value); }
        public double FocusedStrokeWidth { get => (double)GetValue(FocusedStrokeWidthProperty); set => SetValue(FocusedStrokeWidthProperty, value); }
        public double UnfocusedStrokeWidth { get => (double)GetValue(UnfocusedStrokeWidthProperty); set => SetValue(UnfocusedStrokeWidthProperty, value); }
        public bool EnableHintAnimation { get => (bool)GetValue(EnableHintAnimationProperty); set => SetValue(EnableHintAnimationProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
    }
}
