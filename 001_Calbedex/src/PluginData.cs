/*
 * Plugin data that adds a public Description and a note read and written only through GetNote and
 * SetNote.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginData : Plugin_AbstractData
{

    private string _note;

    public string Description;

    public string GetNote()
    {
        return _note;
    }

    public void SetNote(string note)
    {
        _note = note;
    }
}
