/*
 * Wraps an SSO realm configuration with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseRealmConfig
    {
        public ResponseRealmConfigRealmConfig SSOConfiguration;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
