/*
 * Event data for a rejected session, holding the service ids given by the client and by the
 * server.
 */
using System;

namespace OCSWrapperShared
{
    public class SessionRejectedEventArgs : EventArgs
    {
        public SessionRejectedEventArgs(string serviceIdClient, string serviceIdServer)
        {
            ServiceIdClient = serviceIdClient;
            ServiceIdServer = serviceIdServer;
        }

        public string ServiceIdClient { get; }
        public string ServiceIdServer { get; }
    }
}
