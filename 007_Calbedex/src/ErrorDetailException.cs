/*
 * An exception that carries a MessageFactory.FormattedMessage alongside its text, with or without
 * an inner exception; GetDetail returns it.
 */
using System;

sealed class ErrorDetailException : Exception
{
	private readonly MessageFactory.FormattedMessage detail;

	public ErrorDetailException(string message, MessageFactory.FormattedMessage detail) : base(message)
	{
		this.detail = detail;
	}

	public ErrorDetailException(string message, MessageFactory.FormattedMessage detail, Exception innerException) : base(message, innerException)
	{
		this.detail = detail;
	}

	public MessageFactory.FormattedMessage GetDetail() => detail;
}
