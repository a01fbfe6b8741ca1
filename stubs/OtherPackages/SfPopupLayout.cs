// Stand-in for Syncfusion's SfPopupLayout (Syncfusion.XForms.PopupLayout): a popup over the current page that opens and closes.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = Bp.Of<SfPopupLayout, bool>(nameof(IsOpen), false, (popup, o, n) => popup.OnIsOpenChanged(n));

        /// <summary>The popup that is open now (null when none is), for the renderer to show.</summary>
        public static SfPopupLayout Current { get; private set; }

        public PopupView PopupView { get; } = new PopupView();
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public void Show() => IsOpen = true;
        public void Show(bool isFullScreen) => IsOpen = true;

        private void OnIsOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                // The content is built from the template on every opening; a ViewCell gives its view.
                object content = PopupView.ContentTemplate?.CreateContent();
                PopupView.Content = content is ViewCell cell ? cell.View : content as View;
                Current = this;
            }
            else if (Current == this)
                Current = null;
        }
    }

    public class PopupView : ContentView
    {
        public string HeaderTitle { get; set; }
        public bool ShowHeader { get; set; } = true;
        public bool ShowFooter { get; set; } = true;
        public DataTemplate ContentTemplate { get; set; }
    }
}
