using Xamarin.Essentials;
using Xamarin.Forms;

/// <summary>
/// Unknown has value 0, so an unset NetworkState field reads as Unknown.
/// </summary>
public enum NetworkState
{
    Unknown,
    ConnectedWifi,
    ConnectedData,
    Disconnected
}
