using System;
using System.Collections.Generic;

/// <summary>
/// Viewer settings; the layer, extent, tool and override colour setters raise change flags, the
/// others do not.
/// </summary>
internal sealed class ViewerSettings
{
    private BoundingBox layer;
    private DisplayMode? extent;
    private PivotMode tool;
    private Vector32 overrideColor;
    internal bool hasLayerChanged;
    internal bool hasToolChanged;
    internal bool hasOverrideColorChanged;
    internal bool hasChanged;
    private string title;
    private string subtitle;
    private bool visible;
    private ImageFitMode mode;
    private Func<string, bool, bool> filter;
    private bool isEnabled;
    private double padding;
    private double rotation;
    private ViewMode projection;
    private double size;
    public bool IsDirty;
    /// <summary>
    /// Options begin as an empty dictionary, but SetOptions may replace it with null.
    /// </summary>
    private Dictionary<string, string> options = new Dictionary<string, string>();
    /// <summary>
    /// Level starts at 1; other numeric fields take constructor defaults or zero.
    /// </summary>
    private int level = 1;

    public ViewerSettings()
    {
        // Defaults: rotation 0, default projection, a filter that returns its bool input,
        // letterbox fit, size 50, disabled.
        SetRotation(0d);
        SetProjection(default(ViewMode));
        SetFilter((key, value) => value);
        SetMode(ImageFitMode.Letterbox);
        SetSize(50d);
        SetIsEnabled(false);
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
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

    public BoundingBox GetLayer()
    {
        return layer;
    }

    public void SetLayer(BoundingBox value)
    {
        layer = value;
        // Callers read this flag to learn the layer changed; it is set even when the value is the
        // same.
        hasLayerChanged = true;
    }

    public DisplayMode? GetExtent()
    {
        return extent;
    }

    public void SetExtent(DisplayMode? value)
    {
        extent = value;
        // Changing the extent also sets the layer flag; there is no separate extent flag.
        hasLayerChanged = true;
    }

    public PivotMode GetTool()
    {
        return tool;
    }

    public void SetTool(PivotMode value)
    {
        tool = value;
        hasToolChanged = true;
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

    public double GetPadding()
    {
        return padding;
    }

    public void SetPadding(double value)
    {
        padding = value;
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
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

    public double GetSize()
    {
        return size;
    }

    public void SetSize(double value)
    {
        size = value;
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
