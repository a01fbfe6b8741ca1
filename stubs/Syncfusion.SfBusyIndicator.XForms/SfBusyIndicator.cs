// Stand-in for Syncfusion's SfBusyIndicator (Syncfusion.SfBusyIndicator.XForms): the spinning indicator is the renderer's part, so this view only keeps its settings.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { CircularMaterial }

    public class SfBusyIndicator : View
    {
        public AnimationTypes AnimationType { get; set; }
        public double ViewBoxWidth { get; set; }
        public double ViewBoxHeight { get; set; }
        public Color TextColor { get; set; }
    }
}
