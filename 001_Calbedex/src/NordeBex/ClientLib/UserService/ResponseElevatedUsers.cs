/*
 * Carries a list of elevated users with message and result fields.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ResponseElevatedUsers
    {
        public List<ViewElevatedUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
