/*
 * Carries a protocol version, hash count and salt string, a not-validated flag, and message and
 * result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseSalt
    {
        public int ProtocolVersion;
        public int HashCount;
        public string Salt;
        public bool NotValidated;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
