/*
 * Base for outgoing commands: subclasses fix a command byte and supply payload bytes through
 * GetContent, and JSON skips the byte.
 */
using Newtonsoft.Json;

namespace OCSWrapperShared
{
    public abstract class CommandBase
    {
        [JsonIgnore]
        public readonly byte CommandByte;

        public abstract byte[] GetContent();

        public CommandBase(byte commandByte)
        {
            CommandByte = commandByte;
        }
    }
}
