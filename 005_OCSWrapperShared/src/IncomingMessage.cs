/*
 * Parses a received frame: byte 0 is the token, byte 1 the command, and the rest is copied into a
 * new Data array; null or empty input and one-byte input throw.
 */
using System;

namespace OCSWrapperShared
{
    public class IncomingMessage
    {
        public readonly byte CommandByte;

        public readonly byte TokenByte;

        public readonly byte[] Data;

        public IncomingMessage(byte[] wholeMessage)
        {
            if (wholeMessage == null || wholeMessage.Length == 0)
            {
                throw new ArgumentNullException("wholeMessage", "wholeMessage cannot be null or empty");
            }
            if (wholeMessage.Length < 2)
            {
                throw new ArgumentOutOfRangeException("wholeMessage.Length", "the message should include a token byte and a command byte and not be empty");
            }
            TokenByte = wholeMessage[0];
            CommandByte = wholeMessage[1];
            // For {7, 3, 10, 20} this gives token 7, command 3 and Data {10, 20}; a two-byte frame
            // gives an empty Data.
            int length = wholeMessage.Length - 2;
            Data = new byte[length];
            Array.Copy(wholeMessage, 2, Data, 0, length);
        }


    }
}
