/*
 * Plugin data holding two settings behind get and set methods: a flag stored in _exportViewsOnly,
 * read by IsEnabled, and a folder path stored in _revitExtensions.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class ExportOptionsData : Plugin_AbstractData
{
    private bool _exportViewsOnly;
    public bool IsEnabled() { return _exportViewsOnly; }
    public void SetEnabled(bool value) { _exportViewsOnly = value; }

    private string _revitExtensions;
    public string GetFolderPath() { return _revitExtensions; }
    public void SetFolderPath(string value) { _revitExtensions = value; }
}
