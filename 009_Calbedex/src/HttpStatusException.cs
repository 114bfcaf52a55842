/*
 * An exception that carries an HttpStatusCode alongside its message and optional inner exception;
 * both constructors store the code through SetStatusCode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

internal sealed class HttpStatusException : Exception
{
	private HttpStatusCode statusCode;

	public HttpStatusException(string message, HttpStatusCode statusCode, Exception innerException)
		: base(message, innerException)
	{
		SetStatusCode(statusCode);
	}

	public HttpStatusException(string message, HttpStatusCode statusCode)
		: base(message)
	{
		SetStatusCode(statusCode);
	}

	public HttpStatusCode GetStatusCode()
	{
		return statusCode;
	}

	/// <summary>
	/// Public, so a handler can change the code after construction.
	/// </summary>
	public void SetStatusCode(HttpStatusCode value)
	{
		statusCode = value;
	}
}
