/*
 * Holds an enabled flag and a label, which are read and written only through the paired get and
 * set methods below.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginData : Plugin_AbstractData
{
    private bool enabled;
    private string label;

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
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
