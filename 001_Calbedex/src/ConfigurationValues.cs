/// <summary>
/// Holds a width, height and label as settable properties on top of RosterBase.
/// </summary>
internal sealed class ConfigurationValues : RosterBase
{
    #region Properties

    public int Width { get; set; }

    public int Height { get; set; }

    public string Label { get; set; }

    #endregion
}
