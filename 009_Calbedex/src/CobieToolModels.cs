/*
 * Plain data holders: PluginEntry and ProjectInfo extend Plugin_AbstractData, with ProjectInfo
 * holding a list of PluginEntry items, while CalculationSettings keeps flags, numbers, a Vector32
 * color and a string map. Most state sits behind Get/Set method pairs rather than properties, and
 * no accessor validates or copies its value.
 */
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;

public sealed class PluginEntry : Plugin_AbstractData
{
    private string label;
    public string ItemCode;
    public string ItemName;

    public string GetLabel() => this.label;

    public void SetLabel(string value) => this.label = value;
}

public sealed class ProjectInfo : Plugin_AbstractData
{
    private string title;
    private string reference;
    private string category;
    /// <summary>
    /// Null until SetItems runs; GetItems returns the stored list itself, so a caller's changes
    /// alter this object.
    /// </summary>
    private List<PluginEntry> items;
    private string notes;

    public string GetTitle() => this.title;

    public void SetTitle(string value) => this.title = value;

    public string Reference
    {
        get => this.reference;
        set => this.reference = value;
    }

    public string Category
    {
        get => this.category;
        set => this.category = value;
    }

    public List<PluginEntry> GetItems() => this.items;

    public void SetItems(List<PluginEntry> value) => this.items = value;

    public string GetNotes() => this.notes;

    public void SetNotes(string value) => this.notes = value;
}

internal sealed class CalculationSettings
{
    /// <summary>
    /// Starts false, as userUnit starts at 0, until set.
    /// </summary>
    private bool enabled;
    private Vector32 overrideColor;
    private double userUnit;
    /// <summary>
    /// Defaults apply until overwritten: a line width of 0.15 and a text scale of 1.16.
    /// </summary>
    private double lineWidth = 0.150;
    private double textScale = 1.16;
    /// <summary>
    /// Begins empty, but SetProperties may replace it with any reference, null included;
    /// GetProperties returns the live instance.
    /// </summary>
    private Dictionary<string, string> properties = new();

    public double GetLineWidth() => this.lineWidth;

    public void SetLineWidth(double value) => this.lineWidth = value;

    public bool IsEnabled() => this.enabled;

    public void SetEnabled(bool value) => this.enabled = value;

    public Vector32 GetOverrideColor() => this.overrideColor;

    public void SetOverrideColor(Vector32 value) => this.overrideColor = value;

    public double GetTextScale() => this.textScale;

    public void SetTextScale(double value) => this.textScale = value;

    public double GetUserUnit() => this.userUnit;

    public void SetUserUnit(double value) => this.userUnit = value;

    public Dictionary<string, string> GetProperties() => this.properties;

    public void SetProperties(Dictionary<string, string> value) => this.properties = value;
}
