using System.Collections.Generic;

/// <summary>
/// State kept for a session
/// </summary>
internal sealed class SessionState
{
    public MaskedCounter Preferences = new MaskedCounter();

    public Dictionary<string, string> Mappings = new Dictionary<string, string>();

    public List<ExportPackage> Resources = new List<ExportPackage>();

    public string Label = string.Empty;

    public SessionState()
    {
    }

    /// <summary>
    /// Resets the state and disposes all held packages
    /// </summary>
    public void Reset()
    {
        // Fresh instances replace the old ones, so a reference taken before Reset keeps the old
        // contents.
        Preferences = new MaskedCounter();
        Mappings = new Dictionary<string, string>();
        Label = string.Empty;
        // Each package is disposed before the list is cleared, so no package is dropped while
        // still undisposed.
        foreach (ExportPackage package in Resources)
        {
            package.Dispose();
        }
        Resources.Clear();
    }
}
