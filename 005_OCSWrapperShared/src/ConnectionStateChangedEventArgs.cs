using System;

namespace OCSWrapperShared
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// State of the socket connection.
        /// </summary>
        public readonly ConnectionState ConnectionState;

        /// <summary>
        /// Remote Id, aka IP Address of the remote (server or client) to which we're connected.
        /// </summary>
        public readonly string RemoteId;

        /// <summary>
        /// Leaves RemoteId null when no remote is known.
        /// </summary>
        public ConnectionStateChangedEventArgs(ConnectionState connectionState) : this(connectionState, null)
        {
        }

        /// <summary>
        /// Builds up the data class.
        /// </summary>
        /// <param name="connectionState">State of the socket connection</param>
        public ConnectionStateChangedEventArgs(ConnectionState connectionState, string remoteId)
        {
            ConnectionState = connectionState;
            RemoteId = remoteId;
        }
    }
}
