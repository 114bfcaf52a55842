/*
 * Data object for a view holding an elevation, a level id, a label and a tag list, with plain
 * accessors and no validation. Tags returns the stored list itself, so changes made through it
 * reach this object; it is null until set.
 */
using System.Collections.Generic;

public class ViewOptions2 : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    private double _elevation;
    private List<string> _tags;
    private long _levelId;
    private string _label;

    public double GetElevation()
    {
        return _elevation;
    }

    public void SetElevation(double elevation)
    {
        _elevation = elevation;
    }

    public List<string> Tags
    {
        get { return _tags; }
        set { _tags = value; }
    }

    public long GetLevelId()
    {
        return _levelId;
    }

    public void SetLevelId(long levelId)
    {
        _levelId = levelId;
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
