/// <summary>
/// A document service answer whose code TimedCadProgram.ValidateResponse maps to this failure.
/// </summary>
internal sealed class DataValidationException : XmlApiClientBase.ApiExceptionBase
{
    public DataValidationException(string message, System.Xml.Linq.XElement response, string request)
        : base(message, request)
    {
    }
}
