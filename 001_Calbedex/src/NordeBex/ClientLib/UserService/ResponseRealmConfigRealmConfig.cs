/*
 * Describes one realm's sign-in configuration: id, description, an integer validator type and
 * certificate URL, user locking and token update flags, external login URL, texts and helper link,
 * validated and locked domain lists, and whether external login is forced.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ResponseRealmConfigRealmConfig
    {
        public int RealmID;
        public string RealmDesription;
        public int ValidatorType;
        public string ValidationCertURL;
        public bool LockedUser;
        public bool UpdateUserFromToken;
        public string ExternalLoginUrl;
        public string ExternalLoginButtonText;
        public string ExternalLoginGreeting;
        public string ExternalLoginHelperText;
        public string ExternalLoginHelperLink;
        public List<string> ValidatedDomains;
        public List<string> LockedDomains;
        public bool ForceExternalLogin;
    }
}
