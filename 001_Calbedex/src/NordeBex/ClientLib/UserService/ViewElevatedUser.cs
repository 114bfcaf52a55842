/*
 * ViewUser's fields preceded by AdminAccess and ActorLogin; the classes are unrelated, so a field
 * added to one is absent from the other.
 */
using System;
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService
{
    class ViewElevatedUser
    {
        public bool AdminAccess;
        public bool ActorLogin;
        public int ID;
        public int RealmID;
        public string Guid;
        public string EMail;
        public string Login;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public string SSORights;
        public bool IsValidated;
        public bool IsActive;
        public bool IsDeleted;
        /// <summary>
        /// The only field with a DataMember attribute, marked IsRequired = false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp;
    }
}
