/*
 * Exception signalling that the messaging client is already running.
 */
using System;

namespace OCSWrapperShared
{
    public class MessagingClientAlreadyRunningException : Exception
    {
        public MessagingClientAlreadyRunningException() : base("The messaging client is already running.")
        {

        }
    }
}
