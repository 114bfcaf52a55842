using System.Collections.Generic;

/// <summary>
/// Plain data holder; getters return fields as stored with no validation.
/// </summary>
public class ViewOptions2 : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    private double _scale;
    private List<string> _tags;
    private long _size;
    private string _label;

    public double GetScale()
    {
        return _scale;
    }

    public void SetScale(double scale)
    {
        _scale = scale;
    }

    /// <summary>
    /// The list is returned by reference, so callers can modify the stored tags.
    /// </summary>
    public List<string> Tags
    {
        get { return _tags; }
        set { _tags = value; }
    }

    public long GetSize()
    {
        return _size;
    }

    public void SetSize(long size)
    {
        _size = size;
    }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }
}
