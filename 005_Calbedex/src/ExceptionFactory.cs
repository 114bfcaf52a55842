/*
 * Turns a numeric error code and its context strings into a matching typed application exception,
 * or returns null when no specific exception applies.
 */
using System;

internal static class ExceptionFactory
{
	public static AppException CreateException(int errorCode, string source, string message, string details)
	{
		ExportErrorCode code;
		// A numeric string parses even when the value is not a named member, so undefined codes
		// get past this check and return null at the default branch.
		if (!Enum.TryParse<ExportErrorCode>(errorCode.ToString(), out code))
		{
			return null;
		}
		// Every exception below gets this same formatted message.
		string text = string.Format(StringLookup.sof(-603258357), errorCode, source, message, details);
		switch (code)
		{
			case ExportErrorCode.AccessViolation:
				return new MemoryAccessException(text);
			case ExportErrorCode.MissingDll:
				return new MissingLibraryException(text);
			case ExportErrorCode.ExportAborted:
				return new ExportAbortedException(text);
			case ExportErrorCode.Timeout:
				return new OperationTimeoutException(text);
			case ExportErrorCode.OutOfMemoryException:
				return new MemoryException(text);
			case ExportErrorCode.FaultyOrNoTextureMesh:
				return new MeshException(text);
			case ExportErrorCode.PasswordProtection:
				return new PasswordException(text);
			case ExportErrorCode.AesDescription:
				return new EncryptionException(text);
			// Callers must handle null here, just as for a failed parse.
			default:
				return null;
		}
	}
}
