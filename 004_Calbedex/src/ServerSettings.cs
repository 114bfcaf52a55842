/// <summary>
/// Holds four mutable server settings: address, enabled flag, token and label. Each is read and
/// written through a plain getter and setter pair, with no validation. Until set, the strings are
/// null and the flag is false.
/// </summary>
internal sealed class ServerSettings
{
    private string address;
    private bool enabled;
    private string token;
    private string label;

    public string GetAddress()
    {
        return address;
    }
    public void SetAddress(string value)
    {
        address = value;
    }
    public bool IsEnabled()
    {
        return enabled;
    }
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public string GetToken()
    {
        return token;
    }
    public void SetToken(string value)
    {
        token = value;
    }
    public string GetLabel()
    {
        return label;
    }
    public void SetLabel(string value)
    {
        label = value;
    }
}
