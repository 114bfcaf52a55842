/*
 * Wraps an external login redirect with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseExternalLoginRedirect
    {
        public ExternalLoginRedirect Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
