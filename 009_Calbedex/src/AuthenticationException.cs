/// <summary>
/// A document service answer whose code TimedCadProgram.ValidateResponse maps to this failure.
/// </summary>
internal sealed class AuthenticationException : XmlApiClientBase.ApiExceptionBase
{
    public AuthenticationException(string message, System.Xml.Linq.XElement response, string request)
        : base(message, request)
    {
    }
}
