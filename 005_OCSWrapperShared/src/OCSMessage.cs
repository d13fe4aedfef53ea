/*
 * Wraps one outgoing command with its string token, byte token, response callback and timeout in
 * seconds. MessageData builds the wire frame once, as token byte, command byte and then the
 * payload, and caches it; this is the same layout IncomingMessage reads. OCSMessageQueueHandler
 * assigns ByteToken and calls StartTimer and StopTimer. If the timer fires first, TimeoutOccurred
 * is set and OnTimeout is raised with the command byte and string token.
 */
using Newtonsoft.Json;
using System;
using System.Threading;

namespace OCSWrapperShared
{
    public class OCSMessage
    {

        public delegate void Timeout(CommandTimeoutEventArgs commandTimeoutEventArgs);


        public event Timeout OnTimeout;


        private byte[] data;

        private int timeout;
        private Timer timer;

        [JsonIgnore]
        public readonly CommandBase Command;

        [JsonIgnore]
        public string Token;

        [JsonIgnore]
        public readonly HandleIncomingMessage HandleIncomingMessageDelegate;

        [JsonIgnore]
        public byte ByteToken { get; internal set; }

        public bool TimeoutOccurred { get; private set; }

        public OCSMessage(CommandBase command) : this(null, command, null, 0)
        {
        }

        /// <summary>
        /// In this form the string token stays null, there is no callback and the timeout is zero.
        /// </summary>
        public OCSMessage(byte byteToken, CommandBase command) : this(null, command, null, 0)
        {
            ByteToken = byteToken;
        }
        public OCSMessage(string stringToken, CommandBase command, HandleIncomingMessage handleIncomingMessageDelegate, int timeout)
        {
            Command = command;
            Token = stringToken;
            HandleIncomingMessageDelegate = handleIncomingMessageDelegate;
            this.timeout = timeout;
        }

        [JsonIgnore]
        public byte[] MessageData
        {
            get
            {
                // The frame is built on the first read and cached, so ByteToken must be set before
                // then; later changes don't reach the frame.
                if (data == null)
                {
                    byte[] content = Command.GetContent();
                    if (content == null || content.Length == 0)
                    {
                        throw new Exception("content cannot be null or empty");
                    }
                    // Content {5, 6} with token 2 and command 9 gives {2, 9, 5, 6}.
                    data = new byte[content.Length + 2];
                    data[0] = ByteToken;
                    data[1] = Command.CommandByte;
                    System.Array.Copy(content, 0, data, 2, content.Length);
                }
                return data;
            }

        }

        private void FireTimeout()
        {
            if (OnTimeout != null)
            {
                CommandTimeoutEventArgs commandTimeoutEventArgs = new CommandTimeoutEventArgs(Command.CommandByte, Token);
                OnTimeout(commandTimeoutEventArgs);
            }

        }

        internal void StartTimer()
        {
            // The timeout is in seconds, so 30 gives a 30000 ms due time and the same period.
            timer = new Timer(new TimerCallback(timer_callBack), null, timeout * 1000, timeout * 1000);
        }
        internal void StopTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
            }

        }
        private void timer_callBack(object state)
        {
            // The timer is disposed first so that its periodic callback does not keep firing.
            StopTimer();
            TimeoutOccurred = true;
            FireTimeout();
        }
    }
}
