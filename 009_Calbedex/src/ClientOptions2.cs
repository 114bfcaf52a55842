/*
 * Stores display settings behind IDisplayOptions: a source identifier, three flags with paired
 * get/set methods, and include and exclude lists. Every setter simply overwrites its field.
 */
using System.Collections.Generic;

internal sealed class ClientOptions2 : IDisplayOptions
{
    private Identifier2 source;
    private bool showGrid;
    private bool showLabels;
    private bool showHidden;
    private List<string> includes;
    private List<string> excludes;

    public Identifier2 Source
    {
        get { return this.source; }
        set { this.source = value; }
    }

    public bool GetShowGrid()
    { return this.showGrid; }

    public void SetShowGrid(bool value)
    { showGrid = value; }

    public bool GetShowLabels()
    { return this.showLabels; }

    public void SetShowLabels(bool value)
    { showLabels = value; }

    public bool GetShowHidden()
    { return this.showHidden; }

    public void SetShowHidden(bool value)
    { showHidden = value; }

    /// <summary>
    /// The setter keeps the caller's list object itself, not a copy, so later changes to that list
    /// show through here.
    /// </summary>
    public List<string> Includes
    {
        get { return this.includes; }
        set { this.includes = value; }
    }

    public List<string> Excludes
    {
        get { return this.excludes; }
        set { this.excludes = value; }
    }
}
