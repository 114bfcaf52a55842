/// <summary>
/// Enabled, visible and selected flags, each with a getter and a setter.
/// </summary>
public interface IToggleState
{
    bool IsEnabled();
    void SetEnabled(bool enabled);
    bool IsVisible();
    void SetVisible(bool visible);
    bool IsSelected();
    void SetSelected(bool selected);
}
