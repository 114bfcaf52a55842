/*
 * Holds mutable render settings (name, size, position, scale, rotation, text, layers, a callback,
 * an enabled flag and a pointer-sized handle) behind paired Get and Set methods, which neither
 * validate values nor invoke the stored callback.
 */
using System;
using System.Collections.Generic;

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
    /// <summary>
    /// The list is stored and handed back by reference, so the caller and this object share and can
    /// both change the same list.
    /// </summary>
    private List<PluginCommands> _layers;
    /// <summary>
    /// Only stored and returned here; nothing in this class calls it.
    /// </summary>
    private Action _changed;
    /// <summary>
    /// Starts enabled, while every other field starts at null or zero.
    /// </summary>
    private bool _isEnabled = true;
    /// <summary>
    /// nint matches the process pointer size, so it is 32 bits in a 32-bit process and 64 bits in a
    /// 64-bit one.
    /// </summary>
    private nint _handle = 0;
    public RenderOptions()
    {
    }
    public string GetName()
    {
        return _name;
    }
    public void SetName(string inName)
    {
        _name = inName;
    }
    public int GetWidth()
    {
        return _width;
    }
    public void SetWidth(int inWidth)
    {
        _width = inWidth;
    }
    public int GetHeight()
    {
        return _height;
    }
    public void SetHeight(int inHeight)
    {
        _height = inHeight;
    }
    public int GetLeft()
    {
        return _left;
    }
    public void SetLeft(int inLeft)
    {
        _left = inLeft;
    }
    public int GetTop()
    {
        return _top;
    }
    public void SetTop(int inTop)
    {
        _top = inTop;
    }
    public double GetScale()
    {
        return _scale;
    }
    public void SetScale(double inScale)
    {
        _scale = inScale;
    }
    public double GetRotation()
    {
        return _rotation;
    }
    public void SetRotation(double inRotation)
    {
        _rotation = inRotation;
    }
    public string GetTitle()
    {
        return _title;
    }
    public void SetTitle(string inTitle)
    {
        _title = inTitle;
    }
    public string GetDescription()
    {
        return _description;
    }
    public void SetDescription(string inDescription)
    {
        _description = inDescription;
    }
    public List<PluginCommands> GetLayers()
    {
        return _layers;
    }
    /// <summary>
    /// Null is accepted, and GetLayers then returns null.
    /// </summary>
    public void SetLayers(List<PluginCommands> inLayers)
    {
        _layers = inLayers;
    }
    public bool GetIsEnabled()
    {
        return _isEnabled;
    }
    public void SetIsEnabled(bool inIsEnabled)
    {
        _isEnabled = inIsEnabled;
    }
    public Action GetChanged()
    {
        return _changed;
    }
    public void SetChanged(Action inChanged)
    {
        _changed = inChanged;
    }
    public nint GetHandle()
    {
        return _handle;
    }
    public void SetHandle(nint inHandle)
    {
        _handle = inHandle;
    }
}
