/// <summary>
/// Where a plugin's custom button appears in the page.
/// </summary>
public enum ButtonPlacement
{
    Default,
    Toolbar,
    PluginToolbar,
    SliderMenu,
    Top,
    BottomLeft
}
