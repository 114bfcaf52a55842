/// <summary>
/// Maps an error object to a message template by its runtime type. DefaultConfig and DefaultLabels
/// each have their own template, and any other ConstantsBase, including null, gets a shared
/// fallback.
/// </summary>
public static class KindExtensions
{
    public static MessageCatalog.FormattedMessage ResolveKind(this ConstantsBase state)
    {
        MessageCatalog.FormattedMessage result;
        if (state is DefaultConfig)
        {
            result = MessageCatalog.MessageTemplate121;
        }
        else
        {
            if (state is DefaultLabels)
            {
                result = MessageCatalog.MessageTemplate052;
            }
            else
            {
                result = MessageCatalog.MessageTemplate120;
            }
        }
        return result;
    }
}
