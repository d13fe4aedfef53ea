/*
 * Connection kinds a remote can have; None is -1 and Unknown is 0.
 */
namespace OCSWrapperShared
{

    public enum ConnectionState
    {
        None = -1,
        Unknown = 0,
        OSR,
        WiFi,
        Ethernet
    }
}
