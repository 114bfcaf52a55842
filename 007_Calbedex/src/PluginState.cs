/*
 * Plugin data object extending Plugin_AbstractData with a name and a category, each stored as
 * given through get/set methods.
 */
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class PluginState : Plugin_AbstractData
{
    private string name;

    private string category;

    public string GetName()
    {
        return name;
    }

    public void SetName(string e)
    {
        name = e;
    }

    public string GetCategory()
    {
        return category;
    }

    public void SetCategory(string e)
    {
        category = e;
    }
}
