/*
 * Contract for a component that reports Wi-Fi signal strength as an integer through GetStrength.
 */
using Xamarin.Forms;

namespace CashMobile.Clases
{
    public interface IWifiSignal
    {
        int GetStrength();
    }
}
