/*
 * Callback signature taking a string token, a command byte and JSON text.
 */
namespace OCSWrapperShared
{
    public delegate void HandleIncomingMessage(string token, byte command, string json);
}
