/*
 * Holds available login modes and the external login button text.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class LoginOptions
    {
        public List<LoginOptionsLoginModeEnum> Modes;
        public string ExternalLoginButtonText;
    }
}
