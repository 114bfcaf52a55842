#pragma warning disable
#nullable disable

/// <summary>
/// Min, Max and Step may each be null, meaning that bound or step is not set.
/// </summary>
internal sealed class LayoutSettings {
    public string Label;
    public int? MinValue;
    public int? MaxValue;
    public int? Step;
}
