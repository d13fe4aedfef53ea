/*
 * Event data raised when a request times out, naming its command byte and string token.
 */
using System;

namespace OCSWrapperShared
{
    public class CommandTimeoutEventArgs : EventArgs
    {
        public readonly byte CommandByte;
        public readonly string Token;

        public CommandTimeoutEventArgs(byte commandByte, string token)
        {
            CommandByte = commandByte;
            Token = token;
        }
    }
}
