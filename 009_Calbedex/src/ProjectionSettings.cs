using System;

internal sealed class ProjectionSettings : ICloneable
{
    private PaperSize _origin;
    private Vector2 _offset;
    private BoundingBox _filter;
    private bool _enabled;
    private DisplayMode? _mode = DisplayMode.Auto;
    private int _userUnit = 1;

    public ProjectionSettings()
    {
    }

    public DisplayMode? GetMode() { return _mode; }
    public void SetMode(DisplayMode? value) { _mode = value; }

    public PaperSize GetOrigin() { return _origin; }
    public void SetOrigin(PaperSize value) { _origin = value; }

    public Vector2 GetOffset() { return _offset; }
    public void SetOffset(Vector2 value) { _offset = value; }

    public BoundingBox GetFilter() { return _filter; }
    public void SetFilter(BoundingBox value) { _filter = value; }

    public int GetUserUnit() { return _userUnit; }
    public void SetUserUnit(int value) { _userUnit = value; }

    public bool GetEnabled() { return _enabled; }
    public void SetEnabled(bool value) { _enabled = value; }

    /// <summary>
    /// Origin is not copied, so a clone keeps its default. Filter is copied through Copy(), so it
    /// must not be null.
    /// </summary>
    public object Clone()
    {
        var copy = new ProjectionSettings();
        copy.SetMode(GetMode());
        copy.SetOffset(GetOffset());
        copy.SetFilter(GetFilter().Copy());
        copy.SetUserUnit(GetUserUnit());
        copy.SetEnabled(GetEnabled());
        return copy;
    }
}
