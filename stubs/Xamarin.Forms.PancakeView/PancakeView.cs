// Stand-in for Xamarin.Forms.PancakeView: a content view that keeps its corner, border, shadow and gradient settings (drawing is the renderer's part).
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = Bp.Of<PancakeView, CornerRadius>(nameof(CornerRadius));
        public static readonly BindableProperty BorderProperty = Bp.Of<PancakeView, Border>(nameof(Border));
        public static readonly BindableProperty ShadowProperty = Bp.Of<PancakeView, DropShadow>(nameof(Shadow));

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Border Border { get => (Border)GetValue(BorderProperty); set => SetValue(BorderProperty, value); }
        public DropShadow Shadow { get => (DropShadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }
        /// <summary>
        /// Unlike the library, where the background gradient settings are bindable properties,
        /// these three are plain auto-properties in this stub, so bindings, styles and
        /// property-change notifications cannot reach them.
        /// </summary>
        public Point BackgroundGradientStartPoint { get; set; }
        public Point BackgroundGradientEndPoint { get; set; }
        public GradientStopCollection BackgroundGradientStops { get; set; } = new GradientStopCollection();
    }

    public class Border : BindableObject
    {
        public Color Color { get; set; }
        public int Thickness { get; set; }
    }

    public class DropShadow : BindableObject
    {
        public Color Color { get; set; }
        public float BlurRadius { get; set; }
        public Point Offset { get; set; }
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public float Offset { get; set; }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop> { }

    [AcceptEmptyServiceProvider]
    public class BorderMarkupExtension : BindableObject, IMarkupExtension<Border>
    {
        public static readonly BindableProperty ColorProperty = Bp.Of<BorderMarkupExtension, Color>(nameof(Color), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public int Thickness { get; set; }

        public Border ProvideValue(System.IServiceProvider serviceProvider) => new Border { Color = Color, Thickness = Thickness };
        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [AcceptEmptyServiceProvider]
    public class ShadowMarkupExtension : BindableObject, IMarkupExtension<DropShadow>
    {
        public static readonly BindableProperty ColorProperty = Bp.Of<ShadowMarkupExtension, Color>(nameof(Color), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float BlurRadius { get; set; }
        public Point Offset { get; set; }

        public DropShadow ProvideValue(System.IServiceProvider serviceProvider) => new DropShadow { Color = Color, BlurRadius = BlurRadius, Offset = Offset };
        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>The short forms {pc:Border ...} and {pc:Shadow ...}.</summary>
    public class BorderExtension : BorderMarkupExtension { }
    public class ShadowExtension : ShadowMarkupExtension { }
}
