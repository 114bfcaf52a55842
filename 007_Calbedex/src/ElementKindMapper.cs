/// <summary>
/// Picks a message for a resource by its runtime type, checked in order: TextureMeshError gives the
/// error message, PluginConstants the constant message, and anything else the default message.
/// </summary>
public static class ElementKindMapper
{
    public static MessageFactory.FormattedMessage ToElementKind(this ResourceBase resource)
    {
        if (resource is TextureMeshError)
        {
            return MessageFactory.ErrorMessage;
        }

        if (resource is PluginConstants)
        {
            return MessageFactory.ConstantMessage;
        }

        return MessageFactory.DefaultMessage;
    }
}
