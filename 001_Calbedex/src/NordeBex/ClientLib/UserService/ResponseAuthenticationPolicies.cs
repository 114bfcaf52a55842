/*
 * Carries a list of authentication policies plus the usual message and result.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ResponseAuthenticationPolicies
    {
        public List<AuthenticationPolicy> Policies;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
