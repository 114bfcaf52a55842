/*
 * Builds a form request with an optional timeout and turns one response code into an
 * InvalidInputException.
 */
using System;
using System.Xml.Linq;

internal sealed class TimedElementRule : FormRequestBuilder
{
	public TimedElementRule(string name, TimeSpan? timeout)
		: base(name, null)
	{
		if (timeout.HasValue)
		{
			TimeSpan value = timeout.Value;
			// A null, zero or negative timeout leaves the base default in place; 90 seconds gives
			// 90000.
			if (value.TotalMinutes > 0.0)
			{
				TimeoutMilliseconds = (int)value.TotalMilliseconds;
			}
		}
	}

	public override bool ValidateResponse(string code, string message, XElement element, string details)
	{
		if (code == StringTable.Get(1874117638))
		{
			throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidInputException(message, element, details);
		}
		return false;
	}
}
