using System;

/// <summary>
/// The login's failures: the three statuses the service reports (wrong credentials, deactivated
/// user, too many attempts) and any other failure wrapped as UserAuthException.
/// </summary>
internal sealed partial class AuthService
{
	public sealed class CredentialsWrongException : Exception
	{
		public CredentialsWrongException(string message) : base(message) { }
	}

	public sealed class UserDeactivatedException : Exception
	{
		public UserDeactivatedException(string message) : base(message) { }
	}

	public sealed class AttemptsExceededException : Exception
	{
		public AttemptsExceededException(string message) : base(message) { }
	}

	public sealed class UserAuthException : Exception
	{
		public UserAuthException(string message, Exception inner) : base(message, inner) { }
	}
}
