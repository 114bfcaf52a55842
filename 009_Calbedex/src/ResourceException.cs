/// <summary>
/// An exception that carries a MessageCatalog.FormattedMessage alongside its text. GetCode returns
/// that message as passed to the constructor, with or without an inner exception.
/// </summary>
internal sealed class ResourceException : Exception
{
    private readonly MessageCatalog.FormattedMessage m_formattedMessage;
    public ResourceException(string message, MessageCatalog.FormattedMessage formattedMessage) : base(message)
    {
        m_formattedMessage = formattedMessage;
    }
    public ResourceException(string message, MessageCatalog.FormattedMessage formattedMessage, Exception innerException) : base(message, innerException)
    {
        m_formattedMessage = formattedMessage;
    }
    public MessageCatalog.FormattedMessage GetCode()
    {
        return m_formattedMessage;
    }
}
