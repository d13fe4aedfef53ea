/*
 * Immutable record of a remote, holding its id, its address and its ConnectionState kind, all set
 * once in the constructor.
 */
namespace OCSWrapperShared
{
    public class RemoteInfo

    {
        public readonly string RemoteId;
        public readonly ConnectionState ConnectionState;
        public readonly string RemoteAddress;
        public RemoteInfo(string remoteId, string remoteAddress, ConnectionState connectionState)
        {

            RemoteId = remoteId;
            RemoteAddress = remoteAddress;
            ConnectionState = connectionState;

        }
    }
}
