// Stand-in for the phone's Wi-Fi: the Android project's IWifiSignal implementation, which the app
// gets from DependencyService. It reports the strength the phone was given (--wifi N, default 4).
using CashMobile.Clases;

namespace Host
{
    public sealed class WifiSignal : IWifiSignal
    {
        public int GetStrength() => Phone.Current?.WifiStrength ?? 4;
    }
}
