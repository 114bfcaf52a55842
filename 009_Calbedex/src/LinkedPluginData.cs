/// <summary>
/// Stores a start and end Vector32, a tolerance and an enabled flag, each written by its own setter
/// without checks and read through a differently named getter: GetCreatedAt returns the start,
/// GetUpdatedAt the end, GetSize the tolerance and IsActive the flag.
/// </summary>
public sealed class LinkedPluginData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData, IDocumentItem, INamedItem
{
    private Vector32 _startItem;
    private Vector32 _endItem;
    private double _tolerance;
    private bool _isEnabled;

    public Vector32 GetCreatedAt() => _startItem;

    public void SetStartItem(Vector32 value)
    {
        _startItem = value;
    }

    public Vector32 GetUpdatedAt() => _endItem;

    public void SetEndItem(Vector32 value)
    {
        _endItem = value;
    }

    public double GetSize() => _tolerance;

    public void SetTolerance(double value)
    {
        _tolerance = value;
    }

    public bool IsActive() => _isEnabled;

    public void SetIsEnabled(bool value)
    {
        _isEnabled = value;
    }
}
