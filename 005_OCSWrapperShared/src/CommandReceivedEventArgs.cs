/*
 * Event data for a received command, holding its command byte, payload bytes and string token, all
 * fixed at construction.
 */
using System;

namespace OCSWrapperShared
{
    public class CommandReceivedEventArgs : EventArgs
    {
        public readonly byte CommandByte;

        public readonly byte[] Data;

        public readonly string Token;

        public CommandReceivedEventArgs(byte commandByte, byte[] data, string token)
        {
            CommandByte = commandByte;
            Data = data;
            Token = token;
        }

    }
}
