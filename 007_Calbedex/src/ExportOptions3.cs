/// <summary>
/// Mutable holder for a label, an enabled flag, an optional limit and a note, each read and written
/// through paired get and set methods with no checks.
/// </summary>
public sealed class ExportOptions3
{
    private string _label;
    private bool _isEnabled;
    private long? _limit;
    private string _note;
    public string GetLabel() { return _label; }
    public void SetLabel(string label) { _label = label; }
    public bool GetIsEnabled() { return _isEnabled; }
    public void SetIsEnabled(bool isEnabled) { _isEnabled = isEnabled; }
    public long? GetLimit() { return _limit; }
    public void SetLimit(long? limit) { _limit = limit; }
    public string GetNote() { return _note; }
    public void SetNote(string note) { _note = note; }
}
