/*
 * Guard checks that, on failure, create an ArgumentNullException, log it through
 * DiagnosticLogger.LogError with a message that wraps the parameter name and text in table
 * strings, and then throw that same instance. Every check throws ArgumentNullException, the range
 * checks included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ArgumentGuard
{
	public static void NotNull<T>([bk] T objectValue, string param, string exceptMessage) where T : class
	{
		if (objectValue == null)
		{
			ArgumentNullException originException = new ArgumentNullException(param, exceptMessage);
			DiagnosticLogger.LogError(StringTable.qlt(-1170365493) + param + StringTable.qlt(-1170365919) + exceptMessage + StringTable.qlt(-1170372156), originException);
			throw originException;
		}
	}

	/// <summary>
	/// Null and zero both fail: Positive(0, ...) and Positive(null, ...) throw, while Positive(1,
	/// ...) returns.
	/// </summary>
	public static void Positive(int? intValue, string param, string exceptMessage)
	{
		if (!intValue.HasValue || intValue.Value <= 0)
		{
			ArgumentNullException originException = new ArgumentNullException(param, exceptMessage);
			DiagnosticLogger.LogError(StringTable.qlt(-1170365940) + param + StringTable.qlt(-1170365919) + exceptMessage + StringTable.qlt(-1170372156), originException);
			throw originException;
		}
	}

	public static void Positive(long? longValue, string param, string exceptMessage)
	{
		if (!longValue.HasValue || longValue.Value <= 0)
		{
			ArgumentNullException originException = new ArgumentNullException(param, exceptMessage);
			DiagnosticLogger.LogError(StringTable.qlt(-1170365940) + param + StringTable.qlt(-1170365919) + exceptMessage + StringTable.qlt(-1170372156), originException);
			throw originException;
		}
	}

	public static void NotEmpty<T>(IEnumerable<T> collection, string param, string exceptMessage)
	{
		// Any() pulls the first element, so a lazy sequence is started once here and again by
		// whoever enumerates it later.
		if (collection == null || !collection.Any())
		{
			// Unlike the other guards, this exception message is built from table strings, the
			// parameter name and the text, not from the text alone.
			ArgumentNullException originException = new ArgumentNullException(param, StringTable.qlt(-1170365827) + param + StringTable.qlt(-1170365878) + exceptMessage);
			DiagnosticLogger.LogError(StringTable.qlt(-1170365784) + param + StringTable.qlt(-1170365919) + exceptMessage, originException);
			throw originException;
		}
	}

	public static void NotEmpty(string stringValue, string param, string exceptMessage)
	{
		// Whitespace-only strings pass this check.
		if (string.IsNullOrEmpty(stringValue))
		{
			ArgumentNullException originException = new ArgumentNullException(param, exceptMessage);
			DiagnosticLogger.LogError(StringTable.qlt(-1170365493) + param + StringTable.qlt(-1170365919) + exceptMessage + StringTable.qlt(-1170372156), originException);
			throw originException;
		}
	}
}
