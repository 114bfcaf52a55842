/*
 * Carries an environment, label and source as event data, filled from an API session by Create.
 */
using Calbedex.Plugins.Core.RPC;

internal sealed class ContextEventArgs : System.EventArgs
{
    private Environment environment;
    private string label;
    private string source;

    /// <summary>
    /// With a null session the instance comes back with every field at its default and
    /// programVersion is dropped. Otherwise the label is programVersion, and the environment and
    /// source come from the session.
    /// </summary>
    public static ContextEventArgs Create(ApiSession rpcBase, string programVersion)
    {
        var progrEventArgs = new ContextEventArgs();
        if (rpcBase == null)
        {
            return progrEventArgs;
        }
        progrEventArgs.SetEnvironment(rpcBase.GetEnvironment());
        progrEventArgs.SetLabel(programVersion);
        progrEventArgs.SetSource(rpcBase.GetSource());

        return progrEventArgs;
    }

    public Environment GetEnvironment()
    {
        return environment;
    }

    public void SetEnvironment(Environment value)
    {
        environment = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetSource()
    {
        return source;
    }

    public void SetSource(string value)
    {
        source = value;
    }
}
