using System;
using System.Collections.Generic;

/// <summary>
/// Plain holder for view settings. None of its setters validates values or raises the changed
/// callback.
/// </summary>
public sealed class RenderOptions
{
    private string _name;
    private int _width;
    private int _height;
    private int _left;
    private int _top;
    private double _scale;
    private double _rotation;
    private string _title;
    private string _description;
    private List<PluginCommands> _layers;
    private Action _changed;
    /// <summary>
    /// New instances start enabled.
    /// </summary>
    private bool _isEnabled = true;
    /// <summary>
    /// New instances start with a zero handle until SetHandle is called.
    /// </summary>
    private nint _handle = 0;
    public RenderOptions()
    {
    }
    public string GetName()
    {
        var what = _name;
        return what;
    }
    public void SetName(string inName)
    {
        _name = inName;
    }
    public int GetWidth()
    {
        var what = _width;
        return what;
    }
    public void SetWidth(int inWidth)
    {
        _width = inWidth;
    }
    public int GetHeight()
    {
        var what = _height;
        return what;
    }
    public void SetHeight(int inHeight)
    {
        _height = inHeight;
    }
    public int GetLeft()
    {
        var what = _left;
        return what;
    }
    public void SetLeft(int inLeft)
    {
        _left = inLeft;
    }
    public int GetTop()
    {
        var what = _top;
        return what;
    }
    public void SetTop(int inTop)
    {
        _top = inTop;
    }
    public double GetScale()
    {
        var what = _scale;
        return what;
    }
    public void SetScale(double inScale)
    {
        _scale = inScale;
    }
    public double GetRotation()
    {
        var what = _rotation;
        return what;
    }
    public void SetRotation(double inRotation)
    {
        _rotation = inRotation;
    }
    public string GetTitle()
    {
        var what = _title;
        return what;
    }
    public void SetTitle(string inTitle)
    {
        _title = inTitle;
    }
    public string GetDescription()
    {
        var what = _description;
        return what;
    }
    public void SetDescription(string inDescription)
    {
        _description = inDescription;
    }
    /// <summary>
    /// Returns the stored list itself, so changes made by a caller show up here.
    /// </summary>
    public List<PluginCommands> GetLayers()
    {
        var what = _layers;
        return what;
    }
    public void SetLayers(List<PluginCommands> inLayers)
    {
        _layers = inLayers;
    }
    public bool GetIsEnabled()
    {
        var what = _isEnabled;
        return what;
    }
    public void SetIsEnabled(bool inIsEnabled)
    {
        _isEnabled = inIsEnabled;
    }
    /// <summary>
    /// Returns null until SetChanged is called, so callers must check before invoking it.
    /// </summary>
    public Action GetChanged()
    {
        var what = _changed;
        return what;
    }
    public void SetChanged(Action inChanged)
    {
        _changed = inChanged;
    }
    public nint GetHandle()
    {
        var what = _handle;
        return what;
    }
    public void SetHandle(nint inHandle)
    {
        _handle = inHandle;
    }
}
