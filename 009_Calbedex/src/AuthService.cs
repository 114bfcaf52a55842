/*
 * Authenticates users against a remote user service, reached through channels from
 * Defaults2.CreateDefault, and turns its replies into local types and exceptions. Password
 * credentials are built by BuildCredential, which fetches the salt for an identifier, applies
 * iterated SHA-256 and joins identifier and hash with ':'. The CreateSession overloads all lead to
 * the channel-taking overload, which salts each code with a fresh random token and calls
 * AuthorizeUser. Service validation faults with known statuses become specific exceptions, and any
 * other failure becomes UserAuthException. SetAccessToken writes shared static state in Defaults2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NordeBex.ClientLib.UserService;

internal sealed partial class AuthService
{
	#region RequestSalt

	/// <summary>
	/// Writes the token into the static Defaults2.DefaultCode, so the value is shared process-wide
	/// rather than tied to one channel.
	/// </summary>
	public static void SetAccessToken(string token)
	{
		Defaults2.DefaultCode = token;
	}

	/// <summary>
	/// Asks the service to invalidate the sessions of login; the reply is not passed back, so the
	/// caller gets nothing on success.
	/// </summary>
	public static void RevokeSession(string login)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		RemoteResponse oResponse = svc.InvalidateSession(login);
	}

	public static void CallUserAction(string login, string description)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		RemoteResponse oResponse = svc.InvalidateAccount(login, description);
	}

	/// <summary>
	/// Returns only the joined identifier-and-hash string; the bare hash is needed only inside
	/// CreateSession.
	/// </summary>
	public static string BuildCredential(string login, string code)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		return BuildCredential(svc, login, code).Combined;
	}

	#endregion

	#region UserSession / Login

	/// <summary>
	/// Looks up the user for identifiableString and keeps that string as LookupKey. The statuses
	/// USER_NOT_AUTHORIZED, USER_DEACTIVATED and ATTEMPTS_EXCEEDED become their own exception
	/// types; any other validation status or exception falls through to a UserAuthException that
	/// wraps the original.
	/// </summary>
	private static UserInfo GetUserInfo(ServiceChannel svc, string identifiableString)
	{
		try
		{
			return UserInfo.FromViewUser(svc.GetSessionUser(identifiableString).User, identifiableString);
		}
		catch (Exception ex)
		{
			if (ex is XmlApiClientBase.ValidationException2 fault)
			{
				string stat = fault.ResponseStatus;
				if (stat == "USER_NOT_AUTHORIZED")
				{
					throw new CredentialsWrongException("User not authorized");
				}
				else if (stat == "USER_DEACTIVATED")
					throw new UserDeactivatedException("User is deactivated");
				else if (stat == "ATTEMPTS_EXCEEDED")
					throw new AttemptsExceededException("User has exceeded password attempts");
			}

			throw new UserAuthException(ex.Message, ex);
		}
	}

	public static UserInfo GetUserInfo(string login, string code)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		// One channel serves both the salt lookups and the user lookup, and the combined
		// credential is used as the lookup key.
		return GetUserInfo(svc, BuildCredential(svc, login, code).Combined);
	}

	public static UserSessionClaims GetSessionClaims(string id)
	{
		ServiceChannel svc = Defaults2.CreateDefault();

		UserSessionClaims claims = svc.GetSessionClaimsByID(id).Value;

		return claims;
	}

	/// <summary>
	/// Starts an email one-time-password flow for a login-typed identity and returns the reply's
	/// Value.
	/// </summary>
	public static AuthorizeBegin BeginAuthorization(string login)
	{
		ServiceChannel svc = Defaults2.CreateDefault();

		UserIdentity userID = new UserIdentity();
		userID.Value = login;
		userID.ValueType = UserIdentityTypeEnum.Login;

		AuthorizeBegin authBegin
			= svc.AuthorizeBegin(
				userID,
				AuthenticationMethodReferenceEnum.EmailOneTimePassword,
				null).Value;

		return authBegin;
	}

	// Credentials need to be hashed with salt, matching DB
	public static UserSession CreateSession(
			ServiceChannel svc,
			UserIdentity userID,
			string login,
			IList<UserAuthenticationInput> userAuthCodes,
			string apiCode)
	{
		try
		{
			// This throws inside the try, so the caller sees it wrapped in UserAuthException and
			// not as a plain Exception.
			if (userID == null)
				if (userAuthCodes == null || !userAuthCodes.Any())
					throw new Exception("Must specify either identifier or auth credentials to claim.");

			string tokenStr;
			// GetNonZeroBytes makes every byte at least 1, so the token is at least 0x01010101
			// (16843009). It is written as a decimal string.
			using (var rng = RandomNumberGenerator.Create())
			{
				var bytes = new byte[4];
				rng.GetNonZeroBytes(bytes);
				uint token = BitConverter.ToUInt32(bytes, 0);
				tokenStr = token.ToString();
			}

			// Authenticate the User using the login and password
			IList<UserAuthenticationInput> authCodes = new List<UserAuthenticationInput>();
			// If no identity is given, a login-typed identity is built from login.
			if (userID == null)
				userID = new UserIdentity
				{
					Value = login,
					ValueType = UserIdentityTypeEnum.Login
				};
			if (userAuthCodes != null)
			{
				foreach (UserAuthenticationInput item in userAuthCodes)
				{
					string itemCode = item.Code;
					// HashedPassword entries are first reduced to the salted password hash. With no
					// login, the identity's value stands in for it.
					if (item.CodeType == UserAuthenticationInputTypeEnum.HashedPassword)
					{
						itemCode = BuildCredential(svc, login ?? userID.Value, item.Code).Hash;
					}
					// Every code, hashed or not, is salted with the same token, and that token
					// string is sent with the codes to AuthorizeUser.
					string saltedCode = OtpGenerator.HashWithSalt(itemCode, tokenStr);
					authCodes.Add(new UserAuthenticationInput
					{
						Code = saltedCode,
						CodeType = item.CodeType
					});
				}
			}
			// If userAuthCodes is null, authCodes stays empty and the call carries the identity
			// alone.
			return svc.AuthorizeUser(userID, authCodes, tokenStr, null, apiCode).Value;
		}
		catch (Exception ex)
		{
			if (ex is XmlApiClientBase.ValidationException2 fault)
			{
				string stat = fault.ResponseStatus;
				if (stat == "USER_NOT_AUTHORIZED")
				{
					throw new CredentialsWrongException("User not authorized");
				}
				else if (stat == "USER_DEACTIVATED")
					throw new UserDeactivatedException("User is deactivated");
				else if (stat == "ATTEMPTS_EXCEEDED")
					throw new AttemptsExceededException("User has exceeded password attempts");
			}

			throw new UserAuthException(ex.Message, ex);
		}
	}

	public static UserSession CreateSession(UserIdentity userID)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		// Passes no codes, so the service receives only the identity with an empty code list.
		return CreateSession(svc, userID, null, null, null);
	}


	public static UserSession CreateSession(
		string login,
		IList<UserAuthenticationInput> userAuthCodes)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		return CreateSession(svc, null, login, userAuthCodes, null);
	}

	public static UserSession CreateSession(
					string login,
					string code,
					UserAuthenticationInputTypeEnum codeType,
					string apiCode)
	{
		// Thrown before any try, so this plain Exception reaches the caller without wrapping.
		if (codeType == UserAuthenticationInputTypeEnum.HashedPassword)
			throw new Exception("Code type must not be HashedPassword for this overload of session claim.");

		// The first entry is typed APICode and carries code. The second carries apiCode under
		// codeType. The session call itself then receives a null apiCode argument.
		UserAuthenticationInput[] userAuthCodes = new UserAuthenticationInput[2];
		userAuthCodes[0] = new UserAuthenticationInput
		{
			CodeType = UserAuthenticationInputTypeEnum.APICode,
			Code = code
		};
		userAuthCodes[1] = new UserAuthenticationInput
		{
			CodeType = codeType,
			Code = apiCode
		};
		return CreateSession(login, userAuthCodes);
	}

	public static UserSession CreateSession(
			UserIdentity userID,
			string apiCode,
			UserAuthenticationInput[] userAuthCodes)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		// Passes no login, so any HashedPassword entry here is hashed against the identity's value.
		return CreateSession(svc, userID, null, userAuthCodes, apiCode);
	}

	// Find out who user is from currently authenticated
	public static UserInfo GetUserInfo(string identifiableString)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		return GetUserInfo(svc, identifiableString);
	}
	#endregion

	#region Util

	/// <summary>
	/// Returns the text before the first ':', or the whole value if there is none; for example
	/// "a:b:c" gives "a".
	/// </summary>
	public static string GetPrefix(string value)
	{
		if (value.Contains(':'))
			return value.Substring(0, value.IndexOf(':'));
		return value;
	}

	/// <summary>
	/// Hashes the UTF-8 bytes itterations times, feeding each digest into the next round, and
	/// returns Base64. One round gives a 44-character string. Zero rounds return the raw bytes in
	/// Base64.
	/// </summary>
	public static string ComputeHash(string ident, int itterations)
	{
		var algo = SHA256.Create();
		var input = System.Text.Encoding.UTF8.GetBytes(ident);
		for (int i = 0; i < itterations; i++)
			input = algo.ComputeHash(input);
		return Convert.ToBase64String(input);
	}

	/// <summary>
	/// Trims ident and rejects ':' so the identifier cannot be confused with the joined credential
	/// format. The salt is fetched on a new channel and handed back through ss.
	/// </summary>
	public static string HashWithSalt(string ident, string rawCode, out string ss)
	{
		ident = ident.Trim();
		if(ident.Contains(':'))
			throw new Exception("Identifier cannot contain logic separators (':')");
		ResponseSalt salt = Defaults2.CreateDefault().GetAuthenticationSalt(ident);
		ss = salt.Salt;
		string mr = ComputeHash(rawCode + salt.Salt, salt.HashCount);
		return mr;
	}

	/// <summary>
	/// Splits login at the first ':' or, if there is none, at the first space. The index must be
	/// above zero, so a leading separator leaves the whole login as the identifier. For example
	/// "alice:x1" gives ident "alice" and the second part "x1". With no second part, the code is
	/// hashed with the identifier's salt and count, then hashed once more with that salt appended.
	/// </summary>
	static HashedCredential BuildCredential(
			ServiceChannel svc,
			string login,
			string appliedCode)
	{
		login = login.Trim();
		string ident = login;
		string codeTypeAndSalt = null;
		int separatorIndex = login.IndexOf(':');
		if (separatorIndex < 0)
			separatorIndex = login.IndexOf(' ');
		if (separatorIndex > 0)
		{
			ident = login.Substring(0, separatorIndex);
			codeTypeAndSalt = login.Substring(separatorIndex + 1);
		}
		ResponseSalt salt = svc.GetAuthenticationSalt(ident);
		string pwHash;
		string identifiedPW;
		if (codeTypeAndSalt == null)
		{
			pwHash = ComputeHash(ComputeHash(appliedCode + salt.Salt, salt.HashCount) + salt.Salt, 1);
			identifiedPW = ident + ":" + pwHash;
		}
		else
		{
			// With a second part, the inner hash uses that part's salt and count, while the outer
			// single round still uses the identifier's salt. Only this second lookup's Result is
			// checked; a nonzero Result throws with its Message.
			ResponseSalt ss = svc.GetAuthenticationSalt(codeTypeAndSalt);
			if (ss.Result != 0)
				throw new UserAuthException(ss.Message, null);
			pwHash = ComputeHash(ComputeHash(appliedCode + ss.Salt, ss.HashCount) + salt.Salt, 1);
			// The second part stays in the joined string, giving three ':'-separated fields in
			// place of two.
			identifiedPW = ident + ":" + codeTypeAndSalt + ":" + pwHash;
		}

		return new HashedCredential()
		{
			Combined = identifiedPW,
			Hash = pwHash
		};
	}

	/// <summary>
	/// Combined is the identifier-prefixed string. Hash is the bare hash that CreateSession feeds
	/// to HashWithSalt.
	/// </summary>
	private sealed class HashedCredential { public string Combined; public string Hash; }

	#endregion

	#region Random / Unsorted API Wrapper

	public static ResponseExternalLogin GetExternalLogin(string userName, string providerLabel)
	{
		ServiceChannel svc = Defaults2.CreateDefault();
		ResponseExternalLogin response = svc.RequestExternalLogin(userName, providerLabel);
		return response;
	}

	/// <summary>
	/// User details copied from the service's ViewUser, plus LookupKey, the string the user was
	/// looked up by.
	/// </summary>
	public sealed class UserInfo
	{
		public string LookupKey;
		public int UserId;
		public string Email;
		public string Login;
		public string Guid;
		public DateTime CreatedAt;
		public DateTime ChangedAt;
		public string FirstName;
		public string LastName;
		public string Phone;
		public string Company;
		public string Language;
		public bool Newsletter;
		public bool IsActive;

		internal static UserInfo FromViewUser(ViewUser user, string lookupKey)
		{
			UserInfo data = new UserInfo();
			data.LookupKey  = lookupKey;
			data.UserId     = user.ID;
			data.Guid       = user.Guid;
			data.Email      = user.EMail;
			data.Login      = user.Login;
			data.CreatedAt  = user.Created;
			data.ChangedAt  = user.Changed;
			data.FirstName  = user.FirstName;
			data.LastName   = user.LastName;
			data.Company    = user.Company;
			data.Phone      = user.Phone;
			data.Language   = user.Language;
			data.Newsletter = user.Newsletter;
			data.IsActive   = user.IsActive;
			return data;
		}
	}
	#endregion
}
