public static class KindExtensions
{
    /// <summary>
    /// DefaultConfig and DefaultLabels get their own messages; any other state, including null,
    /// falls back to the third template.
    /// </summary>
    public static MessageCatalog.FormattedMessage ResolveKind(this ConstantsBase state)
    {
        bool flag = state is DefaultConfig;
        MessageCatalog.FormattedMessage result;
        if (flag)
        {
            result = MessageCatalog.MessageTemplate121;
        }
        else
        {
            bool flag2 = state is DefaultLabels;
            if (flag2)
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
