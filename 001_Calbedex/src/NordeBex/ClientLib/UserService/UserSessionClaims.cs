/*
 * Holds authentication methods, the user, metadata and a validity window given by two nullable
 * DateTime bounds.
 */
using System;
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class UserSessionClaims
    {
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods;
        public ViewUser User;
        public Metadata Meta;
        public DateTime? ValidFrom;
        public DateTime? ValidTo;
    }
}
