/// <summary>
/// Event data carrying a target environment plus a key and a value string, each held in a private
/// field behind a getter and setter pair; nothing is checked, and every field stays null until set.
/// </summary>
public sealed class EnvironmentEventArgs : System.EventArgs
{
    private Calbedex.Plugins.Core.RPC.Environment targetEnvironment;
    private string key;
    private string value;

    public Calbedex.Plugins.Core.RPC.Environment GetTargetEnvironment()
    {
        return targetEnvironment;
    }

    public void SetTargetEnvironment(Calbedex.Plugins.Core.RPC.Environment environment)
    {
        targetEnvironment = environment;
    }

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string key)
    {
        this.key = key;
    }

    public string GetValue()
    {
        return value;
    }

    public void SetValue(string value)
    {
        this.value = value;
    }
}
