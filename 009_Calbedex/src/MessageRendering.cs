/// <summary>
/// The names under which 009's callers ask a catalog message for its text shown to the user: the
/// localized rendering.
/// </summary>
internal static class MessageRendering
{
    public static string GetDisplayText(this MessageCatalog.IMessage message)
    {
        return message.Render();
    }

    public static string GetText(this MessageCatalog.IMessage message)
    {
        return message.Render();
    }
}
