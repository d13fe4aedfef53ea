/*
 * Exception signalling that the messaging server is already running.
 */
using System;

namespace OCSWrapperShared
{
    public class MessagingServerAlreadyRunningException : Exception
    {
        public MessagingServerAlreadyRunningException() : base("The messaging server is already running.")
        {

        }
    }
}
