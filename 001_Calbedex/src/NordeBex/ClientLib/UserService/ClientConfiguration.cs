/*
 * Lists the login modes the client configuration supports.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ClientConfiguration
    {
        public List<LoginOptionsLoginModeEnum> SupportedLoginModes;
    }
}
