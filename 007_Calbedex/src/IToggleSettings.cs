/// <summary>
/// Enabled, visible and locked flags written as explicit getter and setter pairs.
/// </summary>
public interface IToggleSettings {
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    bool GetIsVisible();
    void SetIsVisible(bool value);
    bool GetIsLocked();
    void SetIsLocked(bool value);
}
