/// <summary>
/// Adds a label and hidden, units and legend display switches to identity and bounds.
/// </summary>
internal interface IDisplayOptions : IRecordIdentity, IBoundsProvider
{
    string GetLabel();
    bool ShowHidden();
    bool ShowUnits();
    bool ShowLegend();
}
