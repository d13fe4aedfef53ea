/*
 * Exception for a send refused because the pending-request buffer is full.
 */
using System;

namespace OCSWrapperShared
{
    public class BufferSizeExceededException : Exception
    {
        public BufferSizeExceededException() : base("Buffer size for sending messages exceeded. Please retry")
        {

        }
    }
}
