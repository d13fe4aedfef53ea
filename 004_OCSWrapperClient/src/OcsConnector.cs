/*
 * Runs one messaging-client connection through a process-wide singleton. Start checks its
 * settings, turns the host into an IP address and opens the client; the nested listener receives
 * session callbacks and routes them back into the singleton. A session is accepted only when the
 * local service id begins with the remote id, and Send fails until one has been accepted. Each
 * sent command is registered in the queue handler with the default timeout. Replies are matched to
 * pending commands by token byte, and every reply and every timeout is raised as an event.
 */
using System;
using System.Net;
using System.Text;
using Com.Fenvivia.Galvonia.Communicationservices;
using MobileCash.Shared.ErrorHandling;
using OCSWrapperShared;

namespace OCSWrapperClient
{
    class OcsConnector
    {
        #region  fields
        public delegate void CommandReceived(CommandReceivedEventArgs messageReceivedEventArgs);
        public delegate void CommandTimeout(CommandTimeoutEventArgs commandTimeoutEventArgs);
        public delegate void ConnectionStateChanged(ConnectionStateChangedEventArgs connectionStateChangedEventArgs);
        public delegate void NewSession(ClientNewSessionEventArgs newSessionEventArgs);
        public delegate void SessionRejected(SessionRejectedEventArgs sessionRejectedEventArgs);

        /// <summary>
        /// Created lazily by Instance; the nested listener reaches the connector only through this
        /// instance.
        /// </summary>
        private static OcsConnector _instance;

        private int port;
        private string host;
        private string serviceIdHeader;
        private string deviceId;
        private string serviceId;
        /// <summary>
        /// Replaced on each DoStart; pairs sent commands with incoming replies by token.
        /// </summary>
        private OCSMessageQueueHandler oCSMessageQueueHandler;
        private ClientListener clientListener;
        private MessagingClient messagingClient;
        /// <summary>
        /// Set by FireNewSession; Send throws while it is still null.
        /// </summary>
        private CommSession commSession;
        private int messageBufferSize;
        private int defaultTimeout;
        /// <summary>
        /// Serializes Start, Stop and Restart; event raising and Send run outside this lock.
        /// </summary>
        private Object _lock = new Object();
        #endregion
        #region constructor
        private OcsConnector()
        {
        }

        public static OcsConnector Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OcsConnector();
                }
                return _instance;
            }
        }
        #endregion 
        #region Start, Stop, Restart
        public void Start(string serviceIdHeader, string deviceId, string host, int port, int messageBufferSize, int defaultTimeout)
        {
            lock (_lock)
            {
                // Tries to replace the host with an IP literal; if resolution fails, the error is
                // reported and the original string is kept, so the checks below still run on it.
                try
                {
                    var hostIP = host.ToIPAddress();
                    if (!String.IsNullOrEmpty(hostIP.ToString()))
                    {
                        host = hostIP.ToString();
                    }
                }
                catch (Exception ex)
                {
                    new GestorErrores("Error al convertir el Host en IPAddress", ex, "");
                }


                // Inclusive range: 5 and 30 pass, 4 or 31 throw.
                if (messageBufferSize < 5 || messageBufferSize > 30)
                {
                    throw new ArgumentOutOfRangeException("messageBufferSize", messageBufferSize, "bufferSize cannot be less than 5 or greater than 30"); ;
                }

                // Accepts 5 to 60 inclusive; the value is later passed to Enqueue for every Send.
                if (defaultTimeout < 5 || defaultTimeout > 60)
                {
                    throw new ArgumentOutOfRangeException("timeout", defaultTimeout, "timeout cannot be less than 10 and greater than 60"); ;
                }

                if (string.IsNullOrWhiteSpace(host))
                {
                    throw new ArgumentNullException("host cannot be null or empty");
                }
                // Only ports 1025 to 65534 pass; 1024 and 65535 are both rejected.
                if (port <= 1024 || port >= 65535)
                {
                    throw new ArgumentOutOfRangeException("port", port, "The port must be greater than 1024 and less than 65535");
                }
                if (string.IsNullOrWhiteSpace(serviceIdHeader))
                {
                    throw new ArgumentNullException("serviceIdHeader cannot be null or empty");
                }
                if (string.IsNullOrWhiteSpace(deviceId))
                {
                    throw new ArgumentNullException("deviceId cannot be null or empty");
                }
                // A second Start without Stop fails here, before any field is overwritten, so the
                // running client's settings stay intact.
                if (messagingClient != null)
                {
                    throw new MessagingClientAlreadyRunningException();
                }
                this.port = port;
                this.host = host;
                this.serviceIdHeader = serviceIdHeader;
                this.deviceId = deviceId;
                // Concatenation, e.g. header "ABC" and device "001" give "ABC001"; the listener
                // checks the remote id against the start of this value.
                serviceId = serviceIdHeader + deviceId;
                this.messageBufferSize = messageBufferSize;
                this.defaultTimeout = defaultTimeout;
                DoStart();
            }
        }
        public void Stop()
        {
            lock (_lock)
            {
                DoStop();
            }
        }
        public void Restart()
        {
            lock (_lock)
            {
                DoRestart();
            }

        }
        /// <summary>
        /// Builds a new queue handler, listener and client each time, so a restart replaces the
        /// queue that held earlier pending commands.
        /// </summary>
        private void DoStart()
        {
            // Restart reaches this check only after DoStop has cleared the client, so the check
            // passes there.
            if (messagingClient != null)
            {
                throw new MessagingClientAlreadyRunningException();
            }
            oCSMessageQueueHandler = new OCSMessageQueueHandler(messageBufferSize);
            clientListener = new ClientListener();
            var serviceId = serviceIdHeader + deviceId;
            messagingClient = new MessagingClient(serviceId, clientListener);
            messagingClient.ConnectWithAddress(host, port);
        }

        /// <summary>
        /// Clearing the client lets Start or DoStart run again; with no client running this does
        /// nothing.
        /// </summary>
        private void DoStop()
        {
            if (messagingClient != null)
            {
                messagingClient.Close();
                messagingClient = null;
            }
        }

        private void DoRestart()
        {
            DoStop();
            // Waits 200 ms between closing and reconnecting while still holding the lock, so
            // concurrent Start or Stop calls wait too.
            System.Threading.Thread.Sleep(200);
            DoStart();
        }
        #endregion
        #region events to fire
        public event CommandReceived OnCommandReceived;
        public event ConnectionStateChanged OnConnectionStateChanged;
        public event SessionRejected OnSessionRejected;
        public event NewSession OnNewSession;
        public event CommandTimeout OnCommandTimeout;

        /// <summary>
        /// Stores the session before raising the event, so subscribers can call Send from their
        /// handler.
        /// </summary>
        internal void FireNewSession(CommSession commSession)
        {

            this.commSession = commSession;
            if (OnNewSession != null)
            {
                var args = new ClientNewSessionEventArgs(serviceId);
                OnNewSession(args);

            }
        }

        internal void FireSessionRejected(string serverServiceId)
        {
            if (OnSessionRejected != null)
            {
                // Carries both the rejected remote id and the local header for comparison.
                var args = new SessionRejectedEventArgs(serverServiceId, serviceIdHeader);
                OnSessionRejected(args);
            }
        }

        /// <summary>
        /// Parses the raw bytes and removes the pending command whose token byte matches the reply,
        /// calling its handler with the command byte and the UTF-8 decoded payload.
        /// OnCommandReceived is then raised for every message, with a null token when no pending
        /// command matched.
        /// </summary>
        internal void HandleMessageReceived(byte[] data)
        {
            var messageReceived = new IncomingMessage(data);
            var message = oCSMessageQueueHandler.DequeueSuccess(messageReceived.TokenByte);
            if (message != null)
            {
                // The per-command handler runs before any OnCommandReceived subscriber.
                message.HandleIncomingMessageDelegate(message.Token, messageReceived.CommandByte, Encoding.UTF8.GetString(messageReceived.Data));

            }
            if (OnCommandReceived != null)
            {
                var args = new CommandReceivedEventArgs(messageReceived.CommandByte, messageReceived.Data, message?.Token);

                OnCommandReceived(args);
            }
        }

        internal void FireConnectionStateChanged(ConnectionState connectionState)
        {
            if (OnConnectionStateChanged != null)

            {
                var args = new ConnectionStateChangedEventArgs(connectionState);
                OnConnectionStateChanged(args);
            }
        }

        internal void FireTimeout(byte commandByte, string token)
        {
            if (OnCommandTimeout != null)
            {
                var args = new CommandTimeoutEventArgs(commandByte, token);
                OnCommandTimeout(args);
            }
        }
        #endregion
        #region public methods
        public string ServiceId
        {
            get { return serviceId; }
        }
        /// <summary>
        /// Requires an accepted session. Enqueue registers the command with its reply handler and
        /// the default timeout and returns the message that carries the bytes to send.
        /// </summary>
        public void Send(string stringToken, CommandBase command, HandleIncomingMessage handleIncomingMessageDelegate)
        {
            if (commSession == null)
            {
                throw new Exception("commSession is not ready yet");
            }
            var message = oCSMessageQueueHandler.Enqueue(stringToken, command, handleIncomingMessageDelegate, defaultTimeout);
            // Subscribed before sending, so an expiry of this message is raised as
            // OnCommandTimeout.
            message.OnTimeout += Message_OnTimeout;
            commSession.Send(message.MessageData);

        }

        private void Message_OnTimeout(CommandTimeoutEventArgs commandTimeoutEventArgs)
        {
            FireTimeout(commandTimeoutEventArgs.CommandByte, commandTimeoutEventArgs.Token);
        }
        #endregion
        /// <summary>
        /// Receives the messaging client's session callbacks and forwards them to the singleton, so
        /// it works only together with Instance.
        /// </summary>
        private class ClientListener : MessagingClient.Listener
        {
            public override void OnNewSession(CommSession commSession)
            {
                // Local "ABC001" accepts remote "ABC" but rejects "XYZ"; a rejected session gets
                // no handlers and is never stored.
                if (!OcsConnector.Instance.ServiceId.StartsWith(commSession.RemoteID))
                {
                    OcsConnector.Instance.FireSessionRejected(commSession.RemoteID);
                    return;
                }
                commSession.ConnectionStateEvent += CommSession_ConnectionStateEvent;
                commSession.Message += CommSession_Message;
                OcsConnector.Instance.FireNewSession(commSession);
            }

            private void CommSession_Message(object sender, CommSession.MessageEventArgs e)
            {
                // Passes only the message's byte payload; parsing and matching happen in
                // HandleMessageReceived.
                OcsConnector.Instance.HandleMessageReceived(e.P0.GetData());
            }

            private void CommSession_ConnectionStateEvent(object sender, CommSession.ConnectionStateEventArgs e)
            {
                // Maps each library state to the shared enum one-to-one; any other value throws
                // from this handler and no event is raised.
                CommSession.ConnectionState CommunicationConnectionState = e.P0;
                ConnectionState connectionState;
                if (CommunicationConnectionState == CommSession.ConnectionState.None)
                {
                    connectionState = ConnectionState.None;
                }
                else if (CommunicationConnectionState == CommSession.ConnectionState.Ethernet)
                {
                    connectionState = ConnectionState.Ethernet;
                }
                else if (CommunicationConnectionState == CommSession.ConnectionState.Osr)
                {
                    connectionState = ConnectionState.OSR;
                }
                else if (CommunicationConnectionState == CommSession.ConnectionState.WiFi)
                {
                    connectionState = ConnectionState.WiFi;
                }
                else if (CommunicationConnectionState == CommSession.ConnectionState.Unknown)
                {
                    connectionState = ConnectionState.Unknown;
                }
                else
                {
                    throw new Exception("Unknown connection state " + CommunicationConnectionState.Name());
                }
                OcsConnector.Instance.FireConnectionStateChanged(connectionState);
            }
        }
    }
}
