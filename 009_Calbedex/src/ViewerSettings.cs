using System;
using System.Collections.Generic;

/// <summary>
/// Viewer settings; the region, paper size, anchor and override colour setters raise change
/// flags, the others do not.
/// </summary>
internal sealed class ViewerSettings
{
    private BoundingBox region;
    private DisplayMode? paperSize;
    private PivotMode anchor;
    private Vector32 overrideColor;
    internal bool hasRegionChanged;
    internal bool hasAnchorChanged;
    internal bool hasOverrideColorChanged;
    internal bool hasChanged;
    private string tempFolder;
    private string subtitle;
    private bool visible;
    private ImageFitMode mode;
    private Func<string, bool, bool> filter;
    private bool isEnabled;
    private double scale;
    private double rotation;
    private ViewMode projection;
    private double fixedScale;
    public bool EnforceMinWidth;
    /// <summary>
    /// Options begin as an empty dictionary, but SetOptions may replace it with null.
    /// </summary>
    private Dictionary<string, string> options = new Dictionary<string, string>();
    /// <summary>
    /// The user unit starts at 1; other numeric fields take constructor defaults or zero.
    /// </summary>
    private int userUnit = 1;

    public ViewerSettings()
    {
        // Defaults: rotation 0, default projection, a filter that returns its bool input,
        // letterbox fit, fixed scale 50, disabled.
        SetRotation(0d);
        SetProjection(default(ViewMode));
        SetFilter((key, value) => value);
        SetMode(ImageFitMode.Letterbox);
        SetFixedScale(50d);
        SetIsEnabled(false);
    }

    public string GetTempFolder()
    {
        return tempFolder;
    }

    public void SetTempFolder(string value)
    {
        tempFolder = value;
    }

    public string GetSubtitle()
    {
        return subtitle;
    }

    public void SetSubtitle(string value)
    {
        subtitle = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public Dictionary<string, string> GetOptions()
    {
        return options;
    }

    public void SetOptions(Dictionary<string, string> value)
    {
        options = value;
    }

    public BoundingBox GetRegion()
    {
        return region;
    }

    public void SetRegion(BoundingBox value)
    {
        region = value;
        // Callers read this flag to learn the region changed; it is set even when the value is the
        // same.
        hasRegionChanged = true;
    }

    public DisplayMode? GetPaperSize()
    {
        return paperSize;
    }

    public void SetPaperSize(DisplayMode? value)
    {
        paperSize = value;
        // Changing the paper size also sets the region flag; there is no separate paper size flag.
        hasRegionChanged = true;
    }

    public PivotMode GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(PivotMode value)
    {
        anchor = value;
        hasAnchorChanged = true;
    }

    public ImageFitMode GetMode()
    {
        return mode;
    }

    public void SetMode(ImageFitMode value)
    {
        mode = value;
    }

    public Func<string, bool, bool> GetFilter()
    {
        return filter;
    }

    public void SetFilter(Func<string, bool, bool> value)
    {
        filter = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public int GetUserUnit()
    {
        return userUnit;
    }

    public void SetUserUnit(int value)
    {
        userUnit = value;
    }

    public double GetRotation()
    {
        return rotation;
    }

    public void SetRotation(double value)
    {
        rotation = value;
    }

    public ViewMode GetProjection()
    {
        return projection;
    }

    public void SetProjection(ViewMode value)
    {
        projection = value;
    }

    public double GetFixedScale()
    {
        return fixedScale;
    }

    public void SetFixedScale(double value)
    {
        fixedScale = value;
    }

    public Vector32 GetOverrideColor()
    {
        return overrideColor;
    }

    public void SetOverrideColor(Vector32 value)
    {
        overrideColor = value;
        // Marks the override colour as changed; nothing here clears the flag or sets hasChanged.
        hasOverrideColorChanged = true;
    }
}
