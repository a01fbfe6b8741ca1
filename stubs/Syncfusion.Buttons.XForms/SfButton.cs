// Stand-in for Syncfusion's SfButton, SfCheckBox and SfBorder (Syncfusion.Buttons.XForms): plain views that keep their values and raise their events.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = Bp.Of<SfBorder, Thickness>(nameof(CornerRadius));
        public static readonly BindableProperty BorderColorProperty = Bp.Of<SfBorder, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = Bp.Of<SfBorder, double>(nameof(BorderWidth));

        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
    }
}

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Syncfusion.XForms.Border.SfBorder
    {
        public static readonly BindableProperty TextProperty = Bp.Of<SfButton, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = Bp.Of<SfButton, Color>(nameof(TextColor), Color.Default);
        public static readonly BindableProperty FontAttributesProperty = Bp.Of<SfButton, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty FontSizeProperty = Bp.Of<SfButton, double>(nameof(FontSize), 14);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<SfButton, TextAlignment>(nameof(HorizontalTextAlignment), TextAlignment.Center);
        /// <summary>
        /// The parameter is only kept: this stub has no Command property to pass it to, whereas
        /// SfButton hands it to its Command on a tap.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = Bp.Of<SfButton, object>(nameof(CommandParameter));
        public static readonly BindableProperty ImageSourceProperty = Bp.Of<SfButton, ImageSource>(nameof(ImageSource));
        public static readonly BindableProperty ImageAspectProperty = Bp.Of<SfButton, Aspect>(nameof(ImageAspect));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public Aspect ImageAspect { get => (Aspect)GetValue(ImageAspectProperty); set => SetValue(ImageAspectProperty, value); }

        public event EventHandler<EventArgs> Clicked;

        /// <summary>A tap on the button as the renderer reports it.</summary>
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class SfCheckBox : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = Bp.Of<SfCheckBox, bool?>(nameof(IsChecked), false,
            (box, oldValue, newValue) => box.StateChanged?.Invoke(box, new StateChangedEventArgs(newValue)));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public event EventHandler<StateChangedEventArgs> StateChanged;
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked) { IsChecked = isChecked; }
        public bool? IsChecked { get; }
    }
}

namespace Syncfusion.Buttons.XForms
{
    // The app imports this namespace without using anything from it; a namespace exists only with a type in it.
    internal static class NamespaceMarker { }
}
