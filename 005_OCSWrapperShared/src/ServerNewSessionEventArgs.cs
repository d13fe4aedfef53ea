/*
 * Event data for a new server-side session, carrying the remote's RemoteInfo.
 */
using System;

namespace OCSWrapperShared
{
    public class ServerNewSessionEventArgs : EventArgs
    {
        public ServerNewSessionEventArgs(RemoteInfo remoteInfo)
        {
            RemoteInfo = remoteInfo;
        }

        public RemoteInfo RemoteInfo { get; }
    }
}
