/*
 * Resolves a host name or address string to one IPAddress, preferring IPv4 unless IPv6 is
 * requested.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace OCSWrapperClient
{
    public static class NetworkingExtensions
    {
        public static IPAddress ToIPAddress(this string hostNameOrAddress, bool favorIpV6 = false)
        {
            AddressFamily favoredFamily = favorIpV6
                ? AddressFamily.InterNetworkV6
                : AddressFamily.InterNetwork;
            var addresses = Dns.GetHostAddresses(hostNameOrAddress);
            // Falls back to the first address of any family, and yields null when DNS returns no
            // addresses.
            return addresses.FirstOrDefault(addr => addr.AddressFamily == favoredFamily) ??
            addresses.FirstOrDefault();
        }
    }
}
