/*
 * Overrides BoxCadClient's response checks. The six-argument overload logs the element name,
 * request, client and inner exception, but not the status, then defers to the base. The
 * four-argument overload throws ElementValueException when status equals a resolved string, throws
 * MissingElementException for "Project/Init", and otherwise returns false.
 */
using System.Xml.Linq;

public partial class XmlValueValidator : BoxCadClient
{
	public override bool ValidateResponse(string status, string request, XElement element, string content, string client, string innerException)
	{
		var text = "Fehler: {0}: {1}. Client: {2}, InnerException:{3}";
		var arg = string.Format(text, element?.Name, request, client, innerException);
		FileLogger.Error(arg, null);
		return base.ValidateResponse(status, request, element, content, client, innerException);
	}

	public override bool ValidateResponse(string status, string request, XElement element, string content)
	{
		var text = status;

		if (text == StringResolver.Resolve(539591837))
		{
			throw new ElementValueException(request, element, content);
		}

		if (request == "Project/Init")
		{
			throw new MissingElementException(request, element, content);
		}

		return false;
	}
}
