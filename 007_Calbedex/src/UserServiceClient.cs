/*
 * Wraps a user service API client for password hashing, login, session and user lookup calls. Most
 * public methods create a fresh ApiClient2 through ModelDefaults.CreateModel and make their remote
 * calls with it. GetUser and CreateSession do not send passwords as typed. BuildLoginKey fetches
 * the login's salt and hash count and builds a SHA-256 chain; its Key serves as the token for
 * GetUser, and its Hash feeds CreateSession, which salts every input again with a random
 * per-request value. GetUser and CreateSession turn three known API error codes into specific auth
 * exceptions and wrap every other failure in UserServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NordeBex.ClientLib;
using NordeBex.ClientLib.UserService;

/// <summary>
/// User service login, session and password hashing functions
/// </summary>
internal sealed partial class UserServiceClient {
    #region public methods

    /// <summary>
    /// Only writes the shared ModelDefaults.DisplayName; no request is made.
    /// </summary>
    public static void SetLoginName(string loginName) {
        ModelDefaults.DisplayName = loginName;
    }

    public static void RevokeSession(string token) {
        ApiClient2 nordeBexentity = ModelDefaults.CreateModel();
        string sessionToken = token;
        // The returned response is not read here.
        RemoteResponse responseSessionClaims = nordeBexentity.InvalidateSession(sessionToken);
    }

    public static void ChangePassword(string token, string claims) {
        ApiClient2 nordeBexentity = ModelDefaults.CreateModel();
        string sessionToken = token;
        string claims1 = claims;
        // Sends the claims string, as given, to SetSessionClaims for the session token; the
        // response is not read.
        RemoteResponse responseSessionClaims = nordeBexentity.SetSessionClaims(sessionToken, claims1);
    }

    /// <summary>
    /// Uses its own fresh client and returns only the Key part, the login-prefixed string that
    /// GetUser takes as its token.
    /// </summary>
    public static string BuildLoginKey(string login, string password) {
        string loginKey = BuildLoginKey(ModelDefaults.CreateModel(), login, password).Key;
        return loginKey;
    }

    /// <summary>
    /// Fetches the user view for a token and wraps it, with the token as Identifier. An
    /// ApiException whose Error matches one of three resource strings becomes AuthFailureException,
    /// AuthDeniedException or AuthUnavailableException. Any other failure, including an
    /// ApiException with a null or unmatched Error, is rethrown as UserServiceException with the
    /// original as inner exception.
    /// </summary>
    private static UserRecord GetUser(ApiClient2 nordeBexentity, string token) {
        UserRecord user;
        try {
            UserRecord result = UserRecord.FromViewUser(nordeBexentity.GetViewUser(token).User, token);
            user = result;
        }
        catch (Exception exception) {
            Exception error = exception;
            if (error is Errors.ApiException) {
                string str = ((Errors.ApiException)error).Error;
                if (str != null) {
                    if (str == ResourceStringLoader.LookupString(1372502563)) {
                        throw new AuthFailureException(ResourceStringLoader.LookupString(1372503546));
                    }
                    else if (str == ResourceStringLoader.LookupString(1372502545)) {
                        throw new AuthDeniedException(ResourceStringLoader.LookupString(1372503535));
                    }
                    else if (str == ResourceStringLoader.LookupString(1372502533)) {
                        throw new AuthUnavailableException(ResourceStringLoader.LookupString(1372503490));
                    }
                }
            }
            throw new UserServiceException(error.Message, error);
        }
        return user;
    }

    public static UserRecord GetUser(string login, string password) {
        ApiClient2 nordeBexentity = ModelDefaults.CreateModel();
        // One client serves both the salt lookups and the user fetch; the login key, not the
        // password, is the token.
        UserRecord user = GetUser(nordeBexentity, BuildLoginKey(nordeBexentity, login, password).Key);
        return user;
    }

    public static UserSessionClaims GetSessionClaims(string token) {
        // Returns only the Value of the response, without checking its result code.
        UserSessionClaims userSessionClaims = ModelDefaults.CreateModel().GetSessionClaims(token).Value;
        return userSessionClaims;
    }

    /// <summary>
    /// Request a one-time password by e-mail for the given login
    /// </summary>
    public static AuthorizeBegin BeginEmailAuthorization(string login) {
        ApiClient2 nordeBexentity = ModelDefaults.CreateModel();
        UserIdentity user = new UserIdentity {
            Value = login,
            ValueType = UserIdentityTypeEnum.Login
        };
        AuthorizeBegin authorizeBegin = nordeBexentity.BeginLogin(user, AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
        return authorizeBegin;
    }

    /// <summary>
    /// Opens a session after salting each authentication input with a fresh random salt, which is
    /// sent along with the inputs. Errors are translated the same way as in GetUser.
    /// </summary>
    public static UserSession CreateSession(ApiClient2 nordeBexentity, UserIdentity user, string login, IList<UserAuthenticationInput> authenticationInput, string appName) {
        string salt;
        UserSession value;
        try {
            // This exception is caught by the handler below and surfaces as UserServiceException
            // with the same message.
            if (user == null && (authenticationInput == null || !authenticationInput.Any<UserAuthenticationInput>())) {
                throw new Exception(ResourceStringLoader.LookupString(1372503480));
            }
            // Four non-zero random bytes read as an unsigned integer give the salt's decimal text;
            // for example, bytes 01 01 01 01 give "16843009".
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                byte[] nonce = new byte[4];
                random.GetNonZeroBytes(nonce);
                uint tick = BitConverter.ToUInt32(nonce, 0);
                salt = tick.ToString();
            }
            List<UserAuthenticationInput> auth = new List<UserAuthenticationInput>();
            if (user == null) {
                user = new UserIdentity {
                    Value = login,
                    ValueType = UserIdentityTypeEnum.Login
                };
            }
            if (authenticationInput != null) {
                foreach (UserAuthenticationInput input in authenticationInput) {
                    string code = input.Code;
                    // A HashedPassword input carries the plain password. It is replaced by the
                    // BuildLoginKey Hash for the login, or for the identity's value when login is
                    // null, before salting. Other code types are salted unchanged.
                    if (input.CodeType == UserAuthenticationInputTypeEnum.HashedPassword) {
                        code = BuildLoginKey(nordeBexentity, login ?? user.Value, input.Code).Hash;
                    }
                    string hmac = OtpGenerator.HashWithSalt(code, salt);
                    auth.Add(new UserAuthenticationInput {
                        Code = hmac,
                        CodeType = input.CodeType
                    });
                }
            }
            // The salted inputs keep their input order and go out with the salt; the list is empty
            // when only an identity was given.
            value = nordeBexentity.OpenSession(user, auth, salt, null, appName).Value;
        }
        catch (Exception exception) {
            Exception error = exception;
            if (error is Errors.ApiException) {
                string str = ((Errors.ApiException)error).Error;
                if (str != null) {
                    if (str == ResourceStringLoader.LookupString(1372502563)) {
                        throw new AuthFailureException(ResourceStringLoader.LookupString(1372503546));
                    }
                    else if (str == ResourceStringLoader.LookupString(1372502545)) {
                        throw new AuthDeniedException(ResourceStringLoader.LookupString(1372503535));
                    }
                    else if (str == ResourceStringLoader.LookupString(1372502533)) {
                        throw new AuthUnavailableException(ResourceStringLoader.LookupString(1372503490));
                    }
                }
            }
            throw new UserServiceException(error.Message, error);
        }
        return value;
    }

    public static UserSession Login(UserIdentity user) {
        // Passes the empty-input check only because user is set; a null user fails it.
        UserSession userSession = CreateSession(ModelDefaults.CreateModel(), user, null, null, null);
        return userSession;
    }

    public static UserSession Login(string login, IList<UserAuthenticationInput> authenticationInput) {
        // A null login with a HashedPassword input fails inside BuildLoginKey's Trim and surfaces
        // as UserServiceException.
        UserSession userSession = CreateSession(ModelDefaults.CreateModel(), null, login, authenticationInput, null);
        return userSession;
    }

    public static UserSession Login(string login, string password, UserAuthenticationInputTypeEnum codeType, string code) {
        UserSession userSession;
        // The password already fills the HashedPassword slot, so that type is refused for the
        // second code; this exception is thrown directly, not wrapped.
        if (codeType == UserAuthenticationInputTypeEnum.HashedPassword) {
            throw new Exception(ResourceStringLoader.LookupString(1372503436));
        }
        else {
            // The password input comes first and the extra code second; CreateSession rehashes
            // only the HashedPassword one.
            UserAuthenticationInput[] input = new UserAuthenticationInput[] {
                new UserAuthenticationInput {
                    CodeType = UserAuthenticationInputTypeEnum.HashedPassword,
                    Code = password
                },
                new UserAuthenticationInput {
                    CodeType = codeType,
                    Code = code
                } };
            userSession = Login(login, input);
        }
        return userSession;
    }

    public static UserSession LoginWithInputs(UserIdentity user, string appName, UserAuthenticationInput[] authenticationInput) {
        UserSession userSession = CreateSession(ModelDefaults.CreateModel(), user, null, authenticationInput, appName);
        return userSession;
    }

    /// <summary>
    /// Takes a token, such as a BuildLoginKey Key, not a login name.
    /// </summary>
    public static UserRecord GetUserByLogin(string token) {
        UserRecord user = GetUser(ModelDefaults.CreateModel(), token);
        return user;
    }

    /// <summary>
    /// Returns the text before the first colon, so "alice:bob" gives "alice"; a string without a
    /// colon comes back whole, and null throws.
    /// </summary>
    public static string ExtractLoginName(string hash) {
        string str;
        if (hash.Contains(":")) {
            str = hash.Substring(0, hash.IndexOf(':'));
        }
        else {
            str = hash;
        }
        return str;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes hashCount times with SHA-256 and Base64-encodes the last digest; a
    /// count of zero or less returns the Base64 of the input bytes themselves.
    /// </summary>
    public static string ComputeHashChain(string hash, int hashCount) {
        SHA256 hasher = SHA256.Create();
        byte[] stringBytes = Encoding.UTF8.GetBytes(hash);
        for (int i = 0; i < hashCount; i++) {
            stringBytes = hasher.ComputeHash(stringBytes);
        }
        return Convert.ToBase64String(stringBytes);
    }

    /// <summary>
    /// Trims the login and refuses a colon in it, throwing directly. It then chains the one-time
    /// code with the login's stored salt and hash count and hands the salt back through the out
    /// parameter.
    /// </summary>
    public static string HashWithSalt(string login, string otp, out string salt) {
        login = login.Trim();
        if (login.Contains(":")) {
            throw new Exception(ResourceStringLoader.LookupString(1372503388));
        }
        ResponseSalt response = ModelDefaults.CreateModel().GetPasswordSalt(login);
        salt = response.Salt;
        return ComputeHashChain(otp + response.Salt, response.HashCount);
    }

    #endregion public methods

    #region private methods

    /// <summary>
    /// Trims the login and splits it at the first colon, or failing that at the first space, into a
    /// main and a linked login; a separator at index 0 means no split. For "alice:bob" the main
    /// login is alice and the linked login is bob.
    /// </summary>
    private static HashResult BuildLoginKey(ApiClient2 nordeBexentity, string login, string password) {
        login = login.Trim();
        string mainLogin = login;
        string linkLogin = null;
        int splitIndex = login.IndexOf(':');
        if (splitIndex < 0) {
            splitIndex = login.IndexOf(' ');
        }
        if (splitIndex > 0) {
            mainLogin = login.Substring(0, splitIndex);
            linkLogin = login.Substring(splitIndex + 1);
        }
        ResponseSalt salt = nordeBexentity.GetPasswordSalt(mainLogin);
        string preHash;
        string passwordHash;
        if (linkLogin == null) {
            // Single login: password plus salt is chained HashCount times, then salted again and
            // hashed once more.
            preHash = ComputeHashChain(ComputeHashChain(password + salt.Salt, salt.HashCount) + salt.Salt, 1);
            passwordHash = mainLogin + ResourceStringLoader.LookupString(1372573787) + preHash;
        }
        else {
            // Linked login: the password is chained with the linked login's salt and count, but
            // the final round uses the main login's salt. A linked salt response that is not OK
            // stops with UserServiceException.
            ResponseSalt linkSalt = nordeBexentity.GetPasswordSalt(linkLogin);
            if (linkSalt.Result != ResultCode.OK) {
                throw new UserServiceException(linkSalt.Message, null);
            }
            preHash = ComputeHashChain(ComputeHashChain(password + linkSalt.Salt, linkSalt.HashCount) + salt.Salt, 1);
            // The Key keeps both logins ahead of the hash, each followed by the same separator
            // string.
            passwordHash = mainLogin + ResourceStringLoader.LookupString(1372573787) + linkLogin + ResourceStringLoader.LookupString(1372573787) + preHash;
        }
        return new HashResult {
            Key = passwordHash,
            Hash = preHash
        };
    }

    #endregion private methods

    public static ResponseExternalLogin BeginExternalLogin(string login, string password) {
        // Login and password are passed unchanged, with no salting or hashing.
        ResponseExternalLogin responseExternalLogin = ModelDefaults.CreateModel().GetExternalLogin(login, password);
        return responseExternalLogin;
    }

    #region public classes

    /// <summary>
    /// Flat copy of the service's user view plus Identifier, the token it was fetched with.
    /// </summary>
    public sealed class UserRecord {
        public string Identifier;
        public int Id;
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

        internal static UserRecord FromViewUser(ViewUser user, string identifier) {
            UserRecord record = new UserRecord {
                Identifier = identifier,
                Id = user.ID,
                Guid = user.Guid,
                Email = user.EMail,
                Login = user.Login,
                Created = user.Created,
                Changed = user.Changed,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Company = user.Company,
                Phone = user.Phone,
                Language = user.Language,
                Newsletter = user.Newsletter,
                IsActive = user.IsActive
            };
            return record;
        }
    }

    #endregion public classes

    /// <summary>
    /// Key is the login-prefixed token form; Hash is the bare pre-hash used for password inputs.
    /// </summary>
    private sealed class HashResult {
        public string Key;
        public string Hash;
    }
}
