/*
 * Mutable set of display settings for an export, exposed through IDisplayOptions with the model as
 * Source, names as Includes and tags as Excludes. Setters store the references they are given, so
 * the lists are shared with callers. Every field starts at false or null until it is set.
 */
using System.Collections.Generic;

internal sealed class ExportOptions6 : IDisplayOptions
{
    private Identifier2 model;
    private bool showGrid;
    private bool showLabels;
    private bool showHidden;
    private bool isSelected;
    private bool isPinned;
    private List<string> names;
    private List<string> tags;

    public Identifier2 GetModel()
    {
        return model;
    }

    public void SetModel(Identifier2 value)
    {
        model = value;
    }

    public bool GetShowGrid()
    {
        return showGrid;
    }

    public void SetShowGrid(bool value)
    {
        showGrid = value;
    }

    public bool GetShowLabels()
    {
        return showLabels;
    }

    public void SetShowLabels(bool value)
    {
        showLabels = value;
    }

    public bool GetShowHidden()
    {
        return showHidden;
    }

    public void SetShowHidden(bool value)
    {
        showHidden = value;
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public bool GetIsPinned()
    {
        return isPinned;
    }

    public void SetIsPinned(bool value)
    {
        isPinned = value;
    }

    public List<string> GetNames()
    {
        return names;
    }

    public void SetNames(List<string> value)
    {
        names = value;
    }

    public List<string> GetTags()
    {
        return tags;
    }

    public void SetTags(List<string> value)
    {
        tags = value;
    }

    /// <summary>
    /// The interface members read the same fields, so a later SetModel, SetNames or SetTags is
    /// visible through them.
    /// </summary>
    Identifier2 IDisplayOptions.Source => model;

    List<string> IDisplayOptions.Includes => names;

    List<string> IDisplayOptions.Excludes => tags;
}
