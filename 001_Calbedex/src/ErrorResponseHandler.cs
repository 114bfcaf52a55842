/*
 * Maps three resolved server error codes to distinct exception types, and builds the request info
 * sent with calls from an authentication value and a customer ID.
 */
using System;
using System.Xml.Linq;

using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;

public sealed partial class ErrorResponseHandler : hy
{
	public EventHandler Updated;

	/// <summary>
	/// This never returns true. A matching code throws an exception carrying the message, details
	/// and stack trace, and any other code returns false.
	/// </summary>
	public override bool IsResponseValid(string errorCode, string message, XElement details, string stackTrace)
	{
		if (errorCode == StringResolver.Resolve(539591865))
		{
			throw new boj(message, details, stackTrace);
		}
		if (errorCode == StringResolver.Resolve(539592012))
		{
			throw new bol(message, details, stackTrace);
		}
		if (errorCode == StringResolver.Resolve(539591837))
		{
			throw new bok(message, details, stackTrace);
		}
		return false;
	}

	public static RequestInfo CreateRequestInfo(string authentication, string customerId)
	{
		return new RequestInfo
		{
			Authentication = authentication,
			ClientSoftwareName = StringResolver.Resolve(539604667),
			CustomerId = customerId
		};
	}
}
