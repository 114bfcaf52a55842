/// <summary>
/// Holds a message-catalog target together with a value string and a label string; Create fills all
/// three fields in one call.
/// </summary>
internal sealed class BindingInfo
{
    public MessageCatalog.IMessage Target;
    public string Value;
    public string Label;

    public static BindingInfo Create(MessageCatalog.IMessage target, string value, string label)
    {
        var info = new BindingInfo();
        info.Target = target;
        info.Value = value;
        info.Label = label;
        return info;
    }
}
