/*
 * Thrown when a string token still has a pending, unanswered request in the queue.
 */
using System;

namespace OCSWrapperShared
{
    public class DuplicateTokenException : Exception
    {
        public DuplicateTokenException(string token) : base($"A message with the token {token} was already enqueued. Please wait for either timeout or a response of the server")
        {


        }
    }
}
