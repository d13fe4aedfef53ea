/*
 * Tracks requests awaiting a response, keyed both by the caller's string token and by a one-byte
 * wire token from 1 to 255. Enqueue assigns the byte token, stores the message in both
 * dictionaries and starts its timer. DequeueSuccess finds the message by the byte token of a
 * reply, stops its timer and removes both entries. Both dictionaries change together under one
 * lock, so they hold the same messages, never more than MaxBufferSize of them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OCSWrapperShared
{
    public class OCSMessageQueueHandler
    {
        /// <summary>
        /// Maps the string token to its message; its Count is the buffer fill.
        /// </summary>
        Dictionary<string, OCSMessage> lookupDictionary = new Dictionary<string, OCSMessage>();
        /// <summary>
        /// Maps the byte token to the string token, used to match replies and to skip tokens in
        /// use.
        /// </summary>
        Dictionary<byte, string> counterLookupDictionary = new Dictionary<byte, string>();

        public readonly int MaxBufferSize;
        private object _lock = new object();
        /// <summary>
        /// Holds the last byte token handed out; byte arithmetic wraps it from 255 to 0.
        /// </summary>
        private byte nextToken;

        public OCSMessageQueueHandler(int bufferSize = 10)
        {

            // A cap of 30 keeps most of the 255 byte tokens free, so GetNextToken's search always
            // finds one.
            if (bufferSize < 5 || bufferSize > 30)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferSize), bufferSize, "bufferSize cannot be less than 5 or greater than 30");
            }
            MaxBufferSize = bufferSize;
        }

        public int BufferSize
        {
            get
            {
                // Timed-out entries still count until a full buffer purges them or a reply removes
                // them.
                lock (_lock)
                {
                    return lookupDictionary.Count;
                }

            }
        }
        public void Clear()
        {
            lock (_lock)
            {
                // Both dictionaries are replaced together so the two maps stay in step.
                lookupDictionary = new Dictionary<string, OCSMessage>();
                counterLookupDictionary = new Dictionary<byte, string>();

            }
        }

        public OCSMessage Enqueue(string stringToken, CommandBase command, HandleIncomingMessage handleIncomingMessageDelegate, int timeout = 30)
        {
            lock (_lock)
            {
                if (command == null)
                {
                    throw new ArgumentNullException(nameof(command));
                }

                // A token means a reply is expected, so a callback is required; a null token needs
                // none.
                if (!string.IsNullOrWhiteSpace(stringToken) && handleIncomingMessageDelegate == null)
                {
                    throw new ArgumentException("If a token is provided, you need to pass a delegate to be called for the returnValue");
                }
                // Only a null string token yields 0, and the call then stores nothing and returns
                // null.
                byte currentByteToken = GetNextToken(stringToken);

                OCSMessage ocsMessage = null;

                if (currentByteToken != 0)
                {
                    // A full queue first gives back the places of timed-out requests, then rejects
                    // the call if it is still full.
                    if (lookupDictionary.Count == MaxBufferSize)
                    {
                        foreach (OCSMessage timedOut in lookupDictionary.Values.Where(m => m.TimeoutOccurred).ToList())
                        {
                            lookupDictionary.Remove(timedOut.Token);
                            counterLookupDictionary.Remove(timedOut.ByteToken);
                        }
                        if (lookupDictionary.Count == MaxBufferSize)
                        {
                            throw new BufferSizeExceededException();
                        }
                    }

                    // A timed-out entry with this token may already have been purged above, and in
                    // that case a fresh entry is made.
                    if (lookupDictionary.ContainsKey(stringToken))
                    {
                        ocsMessage = lookupDictionary[stringToken];
                        // An entry is reused only after it has timed out and only for the same
                        // command byte; it keeps its byte token.
                        if (!ocsMessage.TimeoutOccurred || command.CommandByte != ocsMessage.Command.CommandByte)
                        {
                            throw new DuplicateTokenException(stringToken);
                        }


                    }
                    else
                    {
                        ocsMessage = new OCSMessage(stringToken, command, handleIncomingMessageDelegate, timeout);
                        ocsMessage.ByteToken = currentByteToken;
                        lookupDictionary.Add(stringToken, ocsMessage);
                        counterLookupDictionary.Add(currentByteToken, stringToken);
                    }

                    // For a reused entry this starts a fresh timer, because the old one was
                    // disposed when it fired.
                    ocsMessage.StartTimer();

                }

                return ocsMessage;

            }
        }

        public OCSMessage DequeueSuccess(byte token)
        {
            lock (_lock)
            {
                // Zero is never assigned, and unknown tokens include replies that arrive after
                // their entry was purged or cleared.
                if (token == 0 || !counterLookupDictionary.ContainsKey(token))
                {
                    return null;
                }
                string stringToken = counterLookupDictionary[token];
                OCSMessage ocsMessage = lookupDictionary[stringToken];
                // The timer of the answered request is stopped before both of its entries are
                // removed.
                ocsMessage.StopTimer();
                lookupDictionary.Remove(stringToken);
                counterLookupDictionary.Remove(token);
                return ocsMessage;
            }

        }

        /// <summary>
        /// Hands out 1 to 255 in turn, skipping zero and the tokens of pending requests; after 255
        /// the next is 1.
        /// </summary>
        private byte GetNextToken(string stringToken)
        {
            if (stringToken == null)
            {
                return 0;
            }
            // If the last token was 254 and 255 and 1 are pending, the search skips 255, the
            // wrapped 0 and 1, and returns 2.
            nextToken++;
            while (nextToken == 0 || counterLookupDictionary.ContainsKey(nextToken))
            {
                nextToken++;
            }
            return nextToken;

        }

    }
}
