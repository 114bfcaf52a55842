/*
 * Classifies exceptions: API exceptions are data faults, while access and not-found faults may be
 * ignored.
 */
using System;

internal static class ExceptionClassifier
{
	internal static bool IsDataFault(Exception exception)
	{
		return exception is Errors.ApiException;
	}

	internal static bool IsIgnorable(Exception exception)
	{
		if (exception is Errors.AccessFault)
		{
			return true;
		}
		return exception is Errors.NotFoundFault;
	}
}
