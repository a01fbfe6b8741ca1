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

/// <summary>
/// Network probe for Request.SendRequest: any internet access counts as a data connection.
/// </summary>
public class NetworkStatusMonitor
{
    public NetworkState State { get; private set; } = NetworkState.Unknown;

    public void UpdateNetworkStatus()
    {
        switch (Connectivity.NetworkAccess)
        {
            case NetworkAccess.Internet: State = NetworkState.ConnectedData; break;
            case NetworkAccess.None: State = NetworkState.Disconnected; break;
            default: State = NetworkState.Unknown; break;
        }
    }
}
