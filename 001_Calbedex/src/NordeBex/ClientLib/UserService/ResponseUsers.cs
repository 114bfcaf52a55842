/*
 * Carries a list of users with message and result fields.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ResponseUsers
    {
        public List<ViewUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
