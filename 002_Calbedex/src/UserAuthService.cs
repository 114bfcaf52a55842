/*
 * Converts between three drawing-type enums and builds the login, session and user-lookup calls on
 * the client returned by AppSettings.bvk(). Passwords are never sent as typed: each is salted and
 * hashed repeatedly with SHA256, using the salt and round count the server returns from ops.
 * OpenSession then salts each code once more with a fresh six-digit random string and sends that
 * string with the request. FetchUser and OpenSession turn service faults into bfv, bfz or bfx by
 * fault name, and anything else into bfy. AuthClient holds the key and secret that every request
 * it builds carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App.Cad.Api;
using NordeBex.ClientLib.UserService;

/// <summary>
/// Two-way mappings between ViewType2 and the sw and CadModelClient drawing-type enums, matched
/// case by case by member name; any value without a case throws EnumValueException.
/// </summary>
internal static class DrawingTypeMapper
{
    /// <summary>
    /// Maps all ten sw drawing types, including Document, onto the ViewType2 member of the same
    /// name.
    /// </summary>
    public static ViewType2 ToCategory(this sw.DrawingTypeEnum enumObj)
    {
        switch (enumObj)
        {
            case sw.DrawingTypeEnum.Drawing:
                return ViewType2.Drawing;

            case sw.DrawingTypeEnum.FloorPlan:
                return ViewType2.FloorPlan;

            case sw.DrawingTypeEnum.CeilingPlan:
                return ViewType2.CeilingPlan;

            case sw.DrawingTypeEnum.EngineeringPlan:
                return ViewType2.EngineeringPlan;

            case sw.DrawingTypeEnum.AreaPlan:
                return ViewType2.AreaPlan;

            case sw.DrawingTypeEnum.Elevation:
                return ViewType2.Elevation;

            case sw.DrawingTypeEnum.Detail:
                return ViewType2.Detail;

            case sw.DrawingTypeEnum.Section:
                return ViewType2.Section;

            case sw.DrawingTypeEnum.Sheet:
                return ViewType2.Sheet;

            case sw.DrawingTypeEnum.Document:
                return ViewType2.Document;

            default: throw new EnumValueException(enumObj);
        }
    }

    /// <summary>
    /// The CadModelClient enum is mapped for nine types; there is no Document case, so a value
    /// outside these nine reaches the default branch and throws.
    /// </summary>
    public static ViewType2 ToCategory(this CadModelClient.DrawingTypeEnum enumObj)
    {
        switch (enumObj)
        {
            case CadModelClient.DrawingTypeEnum.Drawing:
                return ViewType2.Drawing;

            case CadModelClient.DrawingTypeEnum.FloorPlan:
                return ViewType2.FloorPlan;

            case CadModelClient.DrawingTypeEnum.CeilingPlan:
                return ViewType2.CeilingPlan;

            case CadModelClient.DrawingTypeEnum.EngineeringPlan:
                return ViewType2.EngineeringPlan;

            case CadModelClient.DrawingTypeEnum.AreaPlan:
                return ViewType2.AreaPlan;

            case CadModelClient.DrawingTypeEnum.Elevation:
                return ViewType2.Elevation;

            case CadModelClient.DrawingTypeEnum.Detail:
                return ViewType2.Detail;

            case CadModelClient.DrawingTypeEnum.Section:
                return ViewType2.Section;

            case CadModelClient.DrawingTypeEnum.Sheet:
                return ViewType2.Sheet;

            default: throw new EnumValueException(enumObj);
        }
    }

    /// <summary>
    /// Reverse of the sw mapping above, so ToDrawingType(ToCategory(x)) returns x for every sw
    /// value handled there.
    /// </summary>
    public static sw.DrawingTypeEnum ToDrawingType(this ViewType2 enumObj)
    {
        switch (enumObj)
        {
            case ViewType2.Drawing:
                return sw.DrawingTypeEnum.Drawing;

            case ViewType2.FloorPlan:
                return sw.DrawingTypeEnum.FloorPlan;

            case ViewType2.CeilingPlan:
                return sw.DrawingTypeEnum.CeilingPlan;

            case ViewType2.EngineeringPlan:
                return sw.DrawingTypeEnum.EngineeringPlan;

            case ViewType2.AreaPlan:
                return sw.DrawingTypeEnum.AreaPlan;

            case ViewType2.Elevation:
                return sw.DrawingTypeEnum.Elevation;

            case ViewType2.Detail:
                return sw.DrawingTypeEnum.Detail;

            case ViewType2.Section:
                return sw.DrawingTypeEnum.Section;

            case ViewType2.Sheet:
                return sw.DrawingTypeEnum.Sheet;

            case ViewType2.Document:
                return sw.DrawingTypeEnum.Document;

            default: throw new EnumValueException(enumObj);
        }
    }


    /// <summary>
    /// ViewType2.Document has no case here, so converting it to the legacy enum throws
    /// EnumValueException instead of returning a value.
    /// </summary>
    public static CadModelClient.DrawingTypeEnum ToLegacyDrawingType(this ViewType2 enumObj)
    {
        switch (enumObj)
        {
            case ViewType2.Drawing:
                return CadModelClient.DrawingTypeEnum.Drawing;

            case ViewType2.FloorPlan:
                return CadModelClient.DrawingTypeEnum.FloorPlan;

            case ViewType2.CeilingPlan:
                return CadModelClient.DrawingTypeEnum.CeilingPlan;

            case ViewType2.EngineeringPlan:
                return CadModelClient.DrawingTypeEnum.EngineeringPlan;

            case ViewType2.AreaPlan:
                return CadModelClient.DrawingTypeEnum.AreaPlan;

            case ViewType2.Elevation:
                return CadModelClient.DrawingTypeEnum.Elevation;

            case ViewType2.Detail:
                return CadModelClient.DrawingTypeEnum.Detail;

            case ViewType2.Section:
                return CadModelClient.DrawingTypeEnum.Section;

            case ViewType2.Sheet:
                return CadModelClient.DrawingTypeEnum.Sheet;

            default: throw new EnumValueException(enumObj);
        }
    }
}

/// <summary>
/// Holds the credentials that CreateRequest copies onto every request it builds.
/// </summary>
internal sealed class AuthClient : ClientBase
{
    protected string ClientKey;
    protected string ClientSecret;
    /// <summary>
    /// Passed to each ApiRequest that CreateRequest builds; it stays 1 unless a subclass changes
    /// it.
    /// </summary>
    protected int ProtocolVersion = 1;

    /// <summary>
    /// The key goes to ClientKey, applicationName goes to ClientSecret, and the base receives
    /// applicationIdentifier.
    /// </summary>
    public AuthClient(string apiKeyOrAuthHeader, string applicationName, string applicationIdentifier)
        : base(applicationIdentifier, false)
    {
        ClientKey = apiKeyOrAuthHeader;
        ClientSecret = applicationName;
    }

    /// <summary>
    /// ClientSecret stays null with this constructor, so requests carry a null "plugin" value.
    /// </summary>
    public AuthClient(string apiKeyOrAuthHeader, string applicationName)
        : base(applicationName, false)
    {
        ClientKey = apiKeyOrAuthHeader;
    }

    /// <summary>
    /// ClientKey is set to null here, so requests built by this client carry a null "apikey".
    /// </summary>
    [Obsolete("Use constructor with 'applicationIdentifier'")]
    public AuthClient(string apiKeyOrAuthHeader)
        : base(apiKeyOrAuthHeader, false)
    {
        ClientKey = null;
    }

    /// <summary>
    /// Every request gets the protocol version plus the "apikey" and "plugin" values, in that
    /// order, before the caller adds its own values.
    /// </summary>
    protected ApiClientBase.ApiRequest CreateRequest(string path)
    {
        ApiClientBase.ApiRequest request = new ApiClientBase.ApiRequest(path, ProtocolVersion);
        request.AddValue("apikey", ClientKey);
        request.AddValue("plugin", ClientSecret);
        return request;
    }
}

internal sealed partial class UserAuthService
{
    #region Support methods

    /// <summary>
    /// Only stores the address in AppSettings.bvi; it does not open any connection.
    /// </summary>
    public static void SetServerAddress(string endpointAddress)
    {
        AppSettings.bvi = endpointAddress;
    }

    public static void RevokeSession(string sessionId)
    {
        AuthClient client = AppSettings.bvk();
        client.oqm(sessionId);
    }

    public static void ChangePassword(string first, string second)
    {
        AuthClient client = AppSettings.bvk();
        client.oqn(first, second);
    }

    /// <summary>
    /// Returns the full login token, that is the account name, any invited part and the two-stage
    /// hash, joined by spaces, not the bare hash.
    /// </summary>
    public static string BuildPasswordHash(string username, string password)
    {
        AuthClient client = AppSettings.bvk();
        return ComputeHashedCredential(client, username, password).Token;
    }

    /// <summary>
    /// Looks the user up by uname and copies the result into a UserInfo keyed by that same uname.
    /// </summary>
    private static UserInfo FetchUser(AuthClient client, string uname)
    {
        try
        {
            var response = client.opu(uname);
            return UserInfo.FromViewUser(response.User, uname);
        }
        catch (Exception ex)
        {
            // Only service faults are mapped by their name, and only three names are recognised;
            // the same mapping is repeated in OpenSession, so a change must be made in both
            // places.
            if (ex is ApiClientBase.ServiceException)
            {
                string message = ((ApiClientBase.ServiceException)ex).man;
                if (message == "UserNameDoesNotExistException")
                    throw new bfv("Invalid username");
                if (message == "IncorrectPasswordException")
                    throw new bfz(StringResolver.ResolveString(-1736952354));
                if (message == "AccountLockedOutException")
                    throw new bfx(StringResolver.ResolveString(-1736952533));
            }
            // Any other failure, including an unrecognised fault name, is wrapped in bfy with the
            // original exception kept as the inner exception.
            throw new bfy(ex.Message, ex);
        }
    }

    /// <summary>
    /// The lookup key is the hashed token from ComputeHashedCredential, and UserInfo.Key is set to
    /// that token.
    /// </summary>
    public static UserInfo FetchUserWithPassword(string username, string password)
    {
        AuthClient client = AppSettings.bvk();
        return FetchUser(client, ComputeHashedCredential(client, username, password).Token);
    }

    public static UserSessionClaims GetSessionClaims(string sessionId)
    {
        AuthClient client = AppSettings.bvk();
        return client.opt(sessionId).Value;
    }

    /// <summary>
    /// The input is always sent as a Login identity, even when it holds an email, and the method
    /// requested is an email one-time password.
    /// </summary>
    public static AuthorizeBegin BeginEmailAuthorization(string emailOrUsername)
    {
        AuthClient client = AppSettings.bvk();
        UserIdentity user = new UserIdentity();
        user.Value = emailOrUsername;
        user.ValueType = UserIdentityTypeEnum.Login;
        return client.ooq(user, AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
    }

    /// <summary>
    /// Builds the authentication request. If no identity is given, one is made from username as a
    /// Login identity. Each code is salted with a per-call random string, and that string is sent
    /// with the request.
    /// </summary>
    public static UserSession OpenSession(AuthClient client,
        UserIdentity user, string username, IList<UserAuthenticationInput> inputs, string deviceToken)
    {
        try
        {
            // With no identity and no inputs there is nothing to log in with; the exception is
            // caught below and rethrown as bfy.
            if (user == null)
                if (inputs == null || !inputs.Any())
                    throw new Exception("Incorrect login parameters");
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(randomBytes);
            // Gives a six-digit number from 100000 to 999999; for example, a random value of
            // 1234567 gives 1234567 % 900000 = 334567, plus 100000, which is 434567.
            int randomNumber = 100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 900000);
            string randomNumberString = randomNumber.ToString();
            var newInputs = new List<UserAuthenticationInput>();
            if (user == null)
            {
                user = new UserIdentity() { Value = username, ValueType = UserIdentityTypeEnum.Login };
            }
            // A null inputs list is allowed when an identity is given; an empty list is then sent.
            if (inputs != null)
            {
                foreach (var input in inputs)
                {
                    string siSecret = input.Code;
                    // A hashed-password code is first turned into the two-stage hash, using the
                    // server salt for username, so the value salted next matches what
                    // ComputeHashedCredential produces.
                    if (input.CodeType == UserAuthenticationInputTypeEnum.HashedPassword)
                        siSecret = ComputeHashedCredential(client, username, input.Code).Hash;
                    // Every code, of any type, is salted with the random string before it leaves
                    // this method; the original CodeType is kept.
                    var saltHashed = PasswordHasher.nbj(siSecret, randomNumberString);
                    newInputs.Add(new UserAuthenticationInput() { Code = saltHashed, CodeType = input.CodeType });
                }
            }
            return client.oop(user, newInputs, randomNumberString, null, deviceToken).Value;
        }
        catch (Exception ex)
        {
            if (ex is ApiClientBase.ServiceException)
            {
                string fault = ((ApiClientBase.ServiceException)ex).man;
                if (fault == "UserNameDoesNotExistException")
                    throw new bfv("Invalid username");
                if (fault == "IncorrectPasswordException")
                    throw new bfz(StringResolver.ResolveString(-1736952354));
                if (fault == "AccountLockedOutException")
                    throw new bfx(StringResolver.ResolveString(-1736952533));
            }
            throw new bfy(ex.Message, ex);
        }
    }

    /// <summary>
    /// With a null identity this ends in bfy, because no inputs are passed.
    /// </summary>
    public static UserSession OpenSessionForIdentity(UserIdentity user)
    {
        AuthClient client = AppSettings.bvk();
        return OpenSession(client, user, null, null, null);
    }

    /// <summary>
    /// Log in
    /// </summary>
    public static UserSession OpenSessionWithInputs(string username, IList<UserAuthenticationInput> inputs)
    {
        // The identity is left null, so OpenSession builds a Login identity from username.
        AuthClient client = AppSettings.bvk();
        UserIdentity user = null;
        return OpenSession(client, user, username, inputs, null);
    }

    /// <summary>
    /// Log in with a device id and a code of the given type
    /// </summary>
    public static UserSession OpenSessionWithCode(string username, string deviceId, UserAuthenticationInputTypeEnum pwType, string password)
    {
        // HashedPassword codes are rejected here.
        if (pwType == UserAuthenticationInputTypeEnum.HashedPassword)
            throw new Exception("Use ClaimPasswordLogin() for with HashedPassword type.");
        // The device id always comes first, followed by the code of the given type.
        var inputs = new UserAuthenticationInput[]
        {
            new UserAuthenticationInput() { CodeType = UserAuthenticationInputTypeEnum.Deviceid, Code = deviceId },
            new UserAuthenticationInput() { CodeType = pwType, Code = password }
        };
        return OpenSessionWithInputs(username, inputs);
    }

    /// <summary>
    /// Log in with a user identity
    /// </summary>
    public static UserSession OpenSessionWithInputArray(UserIdentity user, string deviceToken,
        UserAuthenticationInput[] inputs)
    {
        // The identity is passed straight through; hashed-password inputs would be hashed with a
        // null username in OpenSession.
        AuthClient client = AppSettings.bvk();
        return OpenSession(client, user, null, inputs, deviceToken);
    }

    /// <summary>
    /// Unlike FetchUserWithPassword, the plain name is used both as the lookup key and as
    /// UserInfo.Key.
    /// </summary>
    public static UserInfo FetchUserByName(string username)
    {
        AuthClient client = AppSettings.bvk();
        return FetchUser(client, username);
    }

    /// <summary>
    /// Returns the text before the first ':', so "bob:pw" gives "bob"; names without ':' are
    /// returned unchanged, and a null argument throws.
    /// </summary>
    public static string ExtractLoginName(string username)
    {
        // splits username:password strings
        if (username.Contains(':'))
            return username.Substring(0, username.IndexOf(':'));
        return username;
    }

    /// <summary>
    /// Hashes text 'count' times with SHA256 and converts it to a Base64 string
    /// </summary>
    public static string HashRepeated(string text, int count)
    {
        using (SHA256 sha = SHA256.Create())
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = Encoding.UTF8.GetBytes(text);
            // Each round hashes the previous digest, not the text; a count of zero or less returns
            // the Base64 of the UTF-8 bytes unchanged.
            for (int i = 0; i < count; i++)
                data = sha.ComputeHash(data);
            // Return the Base64 encoded byte array data
            return Convert.ToBase64String(data);
        }
    }

    /// <summary>
    /// Generates a hashed password, which can be used for login.
    /// </summary>
    /// <param name="username">The username; must not contain ':'</param>
    /// <param name="password"></param>
    /// <param name="loginHashed">Receives the salt returned by the server</param>
    /// <returns></returns>
    public static string ComputeSaltedHash(string username, string password, out string loginHashed)
    {
        // The name is trimmed before the ':' check, so surrounding spaces never reach the server.
        username = username.Trim();
        if (username.Contains(':'))
            throw new Exception("Does not expect ':' as part of the username");
        var ResponseSalt = AppSettings.bvk().ops(username);
        loginHashed = ResponseSalt.Salt;
        // Single stage only: the password and salt are hashed HashCount times, without the extra
        // salted round that ComputeHashedCredential adds.
        return HashRepeated(password + ResponseSalt.Salt, ResponseSalt.HashCount);
    }

    /// <summary>
    /// Produces both the login token and the bare two-stage hash. A name may carry a second,
    /// invited account after ':' or a space; that account's salt and round count are then used for
    /// the inner hash.
    /// </summary>
    private static HashedCredential ComputeHashedCredential(AuthClient client, string username, string password)
    {
        username = username.Trim();
        string emailOrAccountId = username;
        string invited = null;
        int idx = username.IndexOf(':');
        if (idx < 0)
            idx = username.IndexOf(' ');
        // A separator at position 0 does not split, so a name such as ":x" is looked up whole.
        if (idx > 0)
        {
            emailOrAccountId = username.Substring(0, idx);
            invited = username.Substring(idx + 1);
        }
        // Salt -> Get the hash-count for second stage hash
        var ResponseSalt1 = client.ops(emailOrAccountId);
        string PasswordHashed;
        string token;
        // Inner stage: password plus salt, hashed HashCount times. Outer stage: that Base64 result
        // plus the first account's salt, hashed once.
        if (invited == null)
        {
            PasswordHashed = HashRepeated(
                HashRepeated(password + ResponseSalt1.Salt, ResponseSalt1.HashCount) + ResponseSalt1.Salt, 1);
            token = emailOrAccountId + " " + PasswordHashed;
        }
        else
        {
            // Salt -> Get the hash-count for second stage hash
            var ResponseSalt2 = client.ops(invited);
            // Only the invited lookup is checked for a non-Ok result; that failure becomes bfy
            // with the server message.
            if (ResponseSalt2.Result != ResultEnum.Ok)
                throw new bfy(ResponseSalt2.Message, null);
            // The inner stage uses the invited account's salt and round count, but the outer round
            // still uses the first account's salt.
            PasswordHashed = HashRepeated(
                HashRepeated(password + ResponseSalt2.Salt, ResponseSalt2.HashCount) + ResponseSalt1.Salt, 1);
            token = emailOrAccountId + " " + invited + " " + PasswordHashed;
        }
        return new HashedCredential() { Token = token, Hash = PasswordHashed };
    }

    /// <summary>
    /// Passes the external token and login type straight to the client with no hashing or fault
    /// mapping, so service errors reach the caller unwrapped.
    /// </summary>
    public static ResponseExternalLogin ExternalLogin(string externalToken, string loginType)
    {
        AuthClient client = AppSettings.bvk();
        return client.opn(externalToken, loginType);
    }

    #endregion

    /// <summary>
    /// A plain copy of the user record returned by the service, plus the key that was used to look
    /// it up.
    /// </summary>
    public sealed class UserInfo
    {
        /// <summary>
        /// Holds the lookup key given to FromViewUser, which may be a plain name or a hashed token,
        /// not a field of the user record.
        /// </summary>
        public string Key;
        public int ID;
        public string Email;
        public string Login;
        public string Guid;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public bool IsActive;

        /// <summary>
        /// Copies the record field by field; the service's EMail field becomes Email, and user must
        /// not be null.
        /// </summary>
        internal static UserInfo FromViewUser(ViewUser user, string username)
        {
            UserInfo PersistentUser = new UserInfo();
            PersistentUser.Key = username;
            PersistentUser.ID = user.ID;
            PersistentUser.Guid = user.Guid;
            PersistentUser.Email = user.EMail;
            PersistentUser.Login = user.Login;
            PersistentUser.Created = user.Created;
            PersistentUser.Changed = user.Changed;
            PersistentUser.FirstName = user.FirstName;
            PersistentUser.LastName = user.LastName;
            PersistentUser.Company = user.Company;
            PersistentUser.Phone = user.Phone;
            PersistentUser.Language = user.Language;
            PersistentUser.Newsletter = user.Newsletter;
            PersistentUser.IsActive = user.IsActive;
            return PersistentUser;
        }
    }

    /// <summary>
    /// Carries both results of ComputeHashedCredential: OpenSession uses Hash, while
    /// BuildPasswordHash and FetchUserWithPassword use Token.
    /// </summary>
    private sealed class HashedCredential
    {
        public string Token;
        public string Hash;
    }
}
