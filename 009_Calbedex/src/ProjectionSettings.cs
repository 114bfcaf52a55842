/*
 * Holds page projection settings behind get/set method pairs and produces a field-by-field clone
 * through ICloneable. New instances start with paper size Auto, user unit 1 and not fitted; the
 * other fields start at their type defaults.
 */
using System;

internal sealed class ProjectionSettings : ICloneable
{
    private PaperSize _pageBounds;
    private Vector2 _offset;
    private BoundingBox _contentBounds;
    private bool _fitted;
    /// <summary>
    /// Nullable, so null can be stored as a setting distinct from Auto.
    /// </summary>
    private DisplayMode? _paperSize = DisplayMode.Auto;
    private int _userUnit = 1;

    public ProjectionSettings()
    {
    }

    public DisplayMode? GetPaperSize() { return _paperSize; }
    public void SetPaperSize(DisplayMode? value) { _paperSize = value; }

    public PaperSize GetPageBounds() { return _pageBounds; }
    public void SetPageBounds(PaperSize value) { _pageBounds = value; }

    public Vector2 GetOffset() { return _offset; }
    public void SetOffset(Vector2 value) { _offset = value; }

    public BoundingBox GetContentBounds() { return _contentBounds; }
    public void SetContentBounds(BoundingBox value) { _contentBounds = value; }

    public int GetUserUnit() { return _userUnit; }
    public void SetUserUnit(int value) { _userUnit = value; }

    public bool IsFitted() { return _fitted; }
    public void SetFitted(bool value) { _fitted = value; }

    /// <summary>
    /// The page bounds are not copied, so a clone keeps their default. The content bounds are copied
    /// through Copy(), so they must not be null.
    /// </summary>
    public object Clone()
    {
        var copy = new ProjectionSettings();
        copy.SetPaperSize(GetPaperSize());
        copy.SetOffset(GetOffset());
        copy.SetContentBounds(GetContentBounds().Copy());
        copy.SetUserUnit(GetUserUnit());
        copy.SetFitted(IsFitted());
        // Returned as object, so callers must cast it back to ProjectionSettings.
        return copy;
    }
}
