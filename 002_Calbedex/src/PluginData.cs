/*
 * Plugin data model that adds a public Caption field and a title behind get/set methods.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData {
    private string title;
    public string Caption;
    public string GetTitle() { return title; }
    public void SetTitle(string a) { title = a; }
}
