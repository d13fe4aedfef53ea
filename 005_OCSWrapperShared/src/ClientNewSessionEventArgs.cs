/*
 * Event data carrying the service id of a new client session, set once.
 */
using System;

namespace OCSWrapperShared
{
    public class ClientNewSessionEventArgs : EventArgs
    {
        public ClientNewSessionEventArgs(string serviceId)
        {
            ServiceId = serviceId;
        }

        public string ServiceId { get; }
    }
}
