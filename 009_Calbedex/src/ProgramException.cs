/// <summary>
/// A document service answer whose code TimedCadProgram.ValidateResponse maps to this failure.
/// </summary>
internal sealed class ProgramException : XmlApiClientBase.ApiExceptionBase
{
    public ProgramException(string message, System.Xml.Linq.XElement response, string request)
        : base(message, request)
    {
    }
}
