/*
 * Thrown for an incoming command that carries a token and so must be answered.
 */
using System;

namespace OCSWrapperShared
{
    public class IncomingMessageWithTokenRequiresResponseException : Exception
    {
        public IncomingMessageWithTokenRequiresResponseException(byte commandByte) : base($"The incoming command ${commandByte} requires a response, since a token was set by the client")
        {


        }
    }
}
