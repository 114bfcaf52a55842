/*
 * Base exception carrying an ExportErrorCode; its protected constructors mean only derived types
 * can create it, optionally wrapping an inner exception.
 */
using System;

public class LinkException : Exception
{
	public readonly ExportErrorCode Details;

	public readonly string Reason = StringResolver.Resolve(539511279);

	protected LinkException(string message, ExportErrorCode details)
		: base(message)
	{
		Details = details;
	}

	protected LinkException(string message, ExportErrorCode details, Exception innerException)
		: base(message, innerException)
	{
		Details = details;
	}
}
