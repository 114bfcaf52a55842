/*
 * Bundles several exceptions into one, whose Message and ToString join the inner exceptions'
 * messages or full texts with one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CombinedException : Exception
{
	private IReadOnlyList<Exception> innerExceptions;

	public CombinedException()
	{
		SetInnerExceptions(new List<Exception>());
	}

	public CombinedException(List<Exception> exceptions)
	{
		SetInnerExceptions(exceptions);
	}

	public CombinedException(Exception exception)
	{
		SetInnerExceptions(new List<Exception>(1) { exception });
	}

	public IReadOnlyList<Exception> GetInnerExceptions()
	{
		return innerExceptions;
	}

	/// <summary>
	/// Keeps the given list itself, not a copy; with an empty list, Message and ToString return an
	/// empty string.
	/// </summary>
	public void SetInnerExceptions(IReadOnlyList<Exception> value)
	{
		innerExceptions = value;
	}

	public override string ToString()
	{
		return string.Join(Environment.NewLine, GetInnerExceptions().Select(exception => exception.ToString()));
	}

	public override string Message
	{
		get
		{
			return string.Join(Environment.NewLine, GetInnerExceptions().Select(exception => exception.Message));
		}
	}
}
