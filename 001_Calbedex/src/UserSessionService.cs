/*
 * Wraps a remote user service for login and session handling. Each public method builds a fresh
 * client from LoginDefaults and forwards one call or a short sequence of calls. GetPasswordHashes
 * fetches a user's salt and iteration count, hashes locally and builds a composite login string,
 * which FindUserRecord and ComputeLoginKey use as the key. OpenUserSession rehashes every
 * authentication input with a fresh six-digit nonce and sends both to create a session. Cancel
 * errors with three known status codes become specific exceptions, and every other failure is
 * wrapped in UserServiceException.
 */
using NordeBex.ClientLib.UserService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class UserSessionService
{
	/// <summary>
	/// Writes the value into the static LoginDefaults.DefaultUserName.
	/// </summary>
	public static void SetBaseAddress(string value)
	{
		LoginDefaults.DefaultUserName = value;
	}

	public static void RevokeSession(string session)
	{
		LoginDefaults.CreateDefaultCredentials().LoginLogout(session);
	}

	public static void UpdateCredentials(string session, string reference)
	{
		LoginDefaults.CreateDefaultCredentials().LoginSetSessionReference(session, reference);
	}

	/// <summary>
	/// Returns only the composite login from GetPasswordHashes, which costs one or two salt lookups
	/// on the service.
	/// </summary>
	public static string ComputeLoginKey(string loginName, string passwd)
	{
		return UserSessionService.GetPasswordHashes(LoginDefaults.CreateDefaultCredentials(), loginName, passwd).CompositeLogin;
	}

	/// <summary>
	/// Looks the login up remotely and builds a UserRecord keyed by it. A CancelError whose status
	/// matches one of three codes becomes InvalidCredentials, AccountLocked or PasswordExpired. Any
	/// other failure, including exceptions that are not cancel errors, is rethrown as
	/// UserServiceException with the original as its inner exception.
	/// </summary>
	private static UserSessionService.UserRecord GetUserByLogin(ApplicationStorage client, string login)
	{
		UserSessionService.UserRecord result;
		try
		{
			UserSessionService.UserRecord userRecord = UserSessionService.UserRecord.FromViewUser(client.LoginGetUser(login).User, login);
			result = userRecord;
		}
		catch (Exception ex)
		{
			if (ex is XmlApiClientBase.CancelError)
			{
				XmlApiClientBase.CancelError ex2 = ex as XmlApiClientBase.CancelError;
				string errorCode = ex2.Status;
				if (errorCode == StringResolver.Resolve(539495140))
				{
					throw new UserSessionService.InvalidCredentialsException(StringResolver.Resolve(539494955));
				}
				if (errorCode == StringResolver.Resolve(539495122))
				{
					throw new UserSessionService.AccountLockedException(StringResolver.Resolve(539494936));
				}
				if (errorCode == StringResolver.Resolve(539494974))
				{
					throw new UserSessionService.PasswordExpiredException(StringResolver.Resolve(539494915));
				}
			}
			throw new UserSessionService.UserServiceException(ex.Message, ex);
		}
		return result;
	}

	/// <summary>
	/// One client serves both the salt lookups and the user lookup, and the user is looked up by
	/// the composite login rather than the raw login name.
	/// </summary>
	public static UserSessionService.UserRecord FindUserRecord(string loginName, string passwd)
	{
		ApplicationStorage client = LoginDefaults.CreateDefaultCredentials();
		return UserSessionService.GetUserByLogin(client, UserSessionService.GetPasswordHashes(client, loginName, passwd).CompositeLogin);
	}

	public static UserSessionClaims GetSessionClaims(string key)
	{
		return LoginDefaults.CreateDefaultCredentials().LoginSessionGetClaims(key).Value;
	}

	/// <summary>
	/// Starts an email one-time-password flow, sending the address as a login-type identity.
	/// </summary>
	public static AuthorizeBegin BeginEmailOtpAuthorization(string emailAddress)
	{
		ApplicationStorage client = LoginDefaults.CreateDefaultCredentials();
		UserIdentity identity = new UserIdentity
		{
			Value = emailAddress, 
			ValueType = UserIdentityTypeEnum.Login
		};
		return client.AuthorizeBegin(identity, AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
	}

	public static UserSession OpenUserSession(ApplicationStorage client, UserIdentity identity, string plainPassword, IList<UserAuthenticationInput> authInputs, string reference)
	{
		try
		{
			// An identity or at least one authentication input is required. With neither, a plain
			// Exception is thrown, and the catch below wraps it as UserServiceException.
			if (identity == null && (authInputs == null || !authInputs.Any<UserAuthenticationInput>()))
			{
				throw new Exception(StringResolver.Resolve(539495017));
			}
			byte[] randomBytes = new byte[4];
			using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
			{
				generator.GetBytes(randomBytes);
			}
			// Gives a nonce from 100000 to 999999: the random uint modulo 900000 falls in 0 to
			// 899999, and 100000 is added. For example, 1234567 % 900000 = 334567, giving 434567.
			int randomNonce = 100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 900000u);
			string nonceKey = randomNonce.ToString();
			List<UserAuthenticationInput> list = new List<UserAuthenticationInput>();
			// Without an identity, the plainPassword argument becomes the login-type identity
			// value; it also serves as the login when hashing below.
			if (identity == null)
			{
				identity = new UserIdentity
				{
					Value = plainPassword, 
					ValueType = UserIdentityTypeEnum.Login
				};
			}
			if (authInputs != null)
			{
				foreach (UserAuthenticationInput current in authInputs)
				{
					string text = current.Code;
					// A hashed-password input's code is first turned into the salted password
					// hash, with plainPassword, or else the identity value, as the login. Codes of
					// other types pass through as they are.
					if (current.CodeType == UserAuthenticationInputTypeEnum.HashedPassword)
					{
						text = UserSessionService.GetPasswordHashes(client, plainPassword ?? identity.Value, current.Code).PasswordHash;
					}
					// Every input is salted with the nonce before it is sent, so the same code
					// gives a different value on each request.
					string item = OtpGenerator.ComputeSaltedHash(text, nonceKey);
					list.Add(new UserAuthenticationInput
					{
						Code = item, 
						CodeType = current.CodeType
					});
				}
			}
			// Only the transformed list goes to the service, together with the nonce used to salt
			// it.
			UserSession value = client.LoginSessionCreate(identity, list, nonceKey, null, reference).Value;
			return value;
		}
		catch (Exception ex)
		{
			if (ex is XmlApiClientBase.CancelError)
			{
				XmlApiClientBase.CancelError ex2 = ex as XmlApiClientBase.CancelError;
				string errorCode = ex2.Status;
				if (errorCode == StringResolver.Resolve(539495140))
				{
					throw new UserSessionService.InvalidCredentialsException(StringResolver.Resolve(539494955));
				}
				if (errorCode == StringResolver.Resolve(539495122))
				{
					throw new UserSessionService.AccountLockedException(StringResolver.Resolve(539494936));
				}
				if (errorCode == StringResolver.Resolve(539494974))
				{
					throw new UserSessionService.PasswordExpiredException(StringResolver.Resolve(539494915));
				}
			}
			throw new UserSessionService.UserServiceException(ex.Message, ex);
		}
	}

	public static UserSession OpenSessionForIdentity(UserIdentity identity)
	{
		return UserSessionService.OpenUserSession(LoginDefaults.CreateDefaultCredentials(), identity, null, null, null);
	}

	public static UserSession OpenSessionWithInputs(string plainPassword, IList<UserAuthenticationInput> authInputs)
	{
		return UserSessionService.OpenUserSession(LoginDefaults.CreateDefaultCredentials(), null, plainPassword, authInputs, null);
	}

	/// <summary>
	/// Builds two inputs: a hashed-password entry from secondHashedPassword and an entry of
	/// inputType carrying the one-time password. An inputType of HashedPassword would repeat the
	/// first entry's type, so it throws before any service call.
	/// </summary>
	public static UserSession OpenSessionWithCredential(string plainPassword, string secondHashedPassword, UserAuthenticationInputTypeEnum inputType, string oneTimePassword)
	{
		if (inputType == UserAuthenticationInputTypeEnum.HashedPassword)
		{
			throw new Exception(StringResolver.Resolve(539494837));
		}
		UserAuthenticationInput[] authInputs = new UserAuthenticationInput[]
		{
			new UserAuthenticationInput
			{
				CodeType = UserAuthenticationInputTypeEnum.HashedPassword, 
				Code = secondHashedPassword
			}, 
			new UserAuthenticationInput
			{
				CodeType = inputType, 
				Code = oneTimePassword
			}
		};
		return UserSessionService.OpenSessionWithInputs(plainPassword, authInputs);
	}

	public static UserSession OpenSessionWithInputArray(UserIdentity identity, string reference, UserAuthenticationInput[] authInputs)
	{
		return UserSessionService.OpenUserSession(LoginDefaults.CreateDefaultCredentials(), identity, null, authInputs, reference);
	}

	public static UserSessionService.UserRecord FindUserRecordByLogin(string login)
	{
		return UserSessionService.GetUserByLogin(LoginDefaults.CreateDefaultCredentials(), login);
	}

	/// <summary>
	/// Returns the text before the first colon, or the whole login when it has none; "abc:def"
	/// gives "abc".
	/// </summary>
	public static string ExtractLoginPrefix(string login)
	{
		if (login.Contains(':'))
		{
			return login.Substring(0, login.IndexOf(':'));
		}
		return login;
	}

	/// <summary>
	/// Applies SHA-256 count times, each pass hashing the previous digest, and Base64-encodes the
	/// final bytes. With count 0, the UTF-8 input bytes themselves are encoded.
	/// </summary>
	public static string HashIterated(string value, int count)
	{
		SHA256 sha = SHA256.Create();
		byte[] bytes = Encoding.UTF8.GetBytes(value);
		for (int i = 0; i < count; i++)
		{
			bytes = sha.ComputeHash(bytes);
		}
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Trims the login and rejects one containing a colon. It then hashes plaintext plus the server
	/// salt with the server's iteration count and returns the salt through the out parameter.
	/// </summary>
	public static string ComputeSaltedHash(string login, string plaintext, out string salt)
	{
		login = login.Trim();
		if (login.Contains(':'))
		{
			throw new Exception(StringResolver.Resolve(539494789));
		}
		ResponseSalt responseSalt = LoginDefaults.CreateDefaultCredentials().LoginGetUserSalt(login);
		salt = responseSalt.Salt;
		return UserSessionService.HashIterated(plaintext + responseSalt.Salt, responseSalt.HashCount);
	}

	/// <summary>
	/// Splits the trimmed login at the first colon, or if there is none at the first space, into a
	/// primary and an optional secondary login. A separator at position 0 does not split. "a:b"
	/// gives primary "a" and secondary "b".
	/// </summary>
	private static UserSessionService.HashedCredential GetPasswordHashes(ApplicationStorage client, string login, string plaintext)
	{
		login = login.Trim();
		string text = login;
		string text2 = null;
		int num = login.IndexOf(':');
		if (num < 0)
		{
			num = login.IndexOf(' ');
		}
		if (num > 0)
		{
			text = login.Substring(0, num);
			text2 = login.Substring(num + 1);
		}
		ResponseSalt responseSalt = client.LoginGetUserSalt(text);
		string hash;
		string compositeLogin;
		// With one login, the password plus the primary salt is iterated the primary count times,
		// then hashed once more with the primary salt appended; the composite is primary,
		// separator, hash.
		if (text2 == null)
		{
			hash = UserSessionService.HashIterated(UserSessionService.HashIterated(plaintext + responseSalt.Salt, responseSalt.HashCount) + responseSalt.Salt, 1);
			compositeLogin = text + StringResolver.Resolve(539577275) + hash;
		}
		else
		{
			// With two logins, the iteration uses the secondary's salt and count, but the final
			// single hash appends the primary's salt. The composite joins primary, secondary and
			// hash with the same separator. A non-zero result from the secondary salt lookup
			// aborts with its message.
			ResponseSalt responseSalt2 = client.LoginGetUserSalt(text2);
			if ((int)responseSalt2.Result != 0)
			{
				throw new UserSessionService.UserServiceException(responseSalt2.Message, null);
			}
			hash = UserSessionService.HashIterated(UserSessionService.HashIterated(plaintext + responseSalt2.Salt, responseSalt2.HashCount) + responseSalt.Salt, 1);
			compositeLogin = text + StringResolver.Resolve(539577275) + text2 + StringResolver.Resolve(539577275) + hash;
		}
		return new UserSessionService.HashedCredential
		{
			CompositeLogin = compositeLogin, 
			PasswordHash = hash
		};
	}

	public static ResponseExternalLogin GetExternalLogin(string email, string applicationName)
	{
		return LoginDefaults.CreateDefaultCredentials().LoginRequestExternalLogin(email, applicationName);
	}

	/// <summary>
	/// A field-by-field copy of the service's user view, plus the key the user was looked up with.
	/// </summary>
	public sealed class UserRecord
	{
		public string Key;

		public int Id;

		public string EMail;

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

		internal static UserSessionService.UserRecord FromViewUser(ViewUser user, string key)
		{
			UserSessionService.UserRecord record = new UserSessionService.UserRecord();
			record.Key = key;
			record.Id = user.ID;
			record.Guid = user.Guid;
			record.EMail = user.EMail;
			record.Login = user.Login;
			record.Created = user.Created;
			record.Changed = user.Changed;
			record.FirstName = user.FirstName;
			record.LastName = user.LastName;
			record.Company = user.Company;
			record.Phone = user.Phone;
			record.Language = user.Language;
			record.Newsletter = user.Newsletter;
			record.IsActive = user.IsActive;
			return record;
		}
	}

	/// <summary>
	/// OpenUserSession reuses PasswordHash for hashed-password inputs; CompositeLogin serves as the
	/// lookup key.
	/// </summary>
	private sealed class HashedCredential
	{
		public string CompositeLogin;

		public string PasswordHash;
	}
}
