/*
 * A CAD program entry with an optional request timeout that turns known error codes in responses
 * into typed exceptions. Base request execution is routed through ExceptionClassifier.Run.
 */
using System;
using System.Xml.Linq;

internal sealed class TimedCadProgram : ViewModels
{
	public TimedCadProgram(string name, CadProgramEnum program, string path, TimeSpan? timeout = null)
		: base(name, program, path)
	{
		// A timeout is applied only if it is present and positive. For example, two minutes stores
		// 120000 in dpi. A null, zero or negative timeout leaves dpi at its base value.
		if (timeout.HasValue && timeout.Value.TotalMinutes > 0.0)
		{
			dpi = (int)timeout.Value.TotalMilliseconds;
		}
	}

	public override bool ValidateResponse(string errorCode, string message, XElement element, string detail, string extra1, string extra2)
	{
		string text = errorCode;
		// The codes are checked in order, and the first match throws. Any code that matches none
		// of them makes the method return false.
		if (text == ResourceStringLoader.LookupString(1372533326))
		{
			throw new AuthException(message, element, detail);
		}
		string text2 = errorCode;
		if (text2 == ResourceStringLoader.LookupString(1372533290))
		{
			throw new DuplicateSectionException(message, element, detail);
		}
		string text3 = errorCode;
		if (text3 == ResourceStringLoader.LookupString(1372533279))
		{
			throw new InvalidSectionException(message, element, detail);
		}
		return false;
	}

	/// <summary>
	/// Defers the base XML build to ExceptionClassifier.Run with argument 2.
	/// </summary>
	protected override XElement ExecuteRequest(Errors.HttpRequest request)
	{
		return ExceptionClassifier.Run(() => BuildBaseXml(request), 2);
	}

	/// <summary>
	/// Runs the base ExecuteRequest, and is called from the lambda passed to
	/// ExceptionClassifier.Run.
	/// </summary>
	private XElement BuildBaseXml(Errors.HttpRequest request)
	{
		return base.ExecuteRequest(request);
	}
}
