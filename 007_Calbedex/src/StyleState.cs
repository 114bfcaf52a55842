/// <summary>
/// Holds the state flags of an export range.
/// </summary>
public sealed class StyleState
{
    /// <summary>
    /// The export range the state belongs to.
    /// </summary>
    public ExportRange Target { get; set; }

    /// <summary>
    /// The three flags are independent; nothing here keeps selected and hidden from both being
    /// true.
    /// </summary>
    private bool isSelected;

    public bool GetIsSelected() => isSelected;
    public void SetIsSelected(bool value) => isSelected = value;

    private bool isHidden;

    public bool GetIsHidden() => isHidden;
    public void SetIsHidden(bool value) => isHidden = value;

    private bool isEnabled;

    public bool GetIsEnabled() => isEnabled;
    public void SetIsEnabled(bool value) => isEnabled = value;
}
