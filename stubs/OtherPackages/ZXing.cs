// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage: the camera is the renderer's part, so a scanned code comes in as text.
using ZXing.Mobile;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions { }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null) { }

        /// <summary>While true, every scanned code raises OnScanResult.</summary>
        public bool IsScanning { get; set; } = true;

        public event ScanResultDelegate OnScanResult;

        /// <summary>The camera reads a code with this text (taken as a QR code).</summary>
        public void SendScanResult(string text)
        {
            if (IsScanning)
                OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }
}
