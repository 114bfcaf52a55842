/// <summary>
/// Holds a button's name, enabled flag, icon and tooltip in plain fields behind get and set
/// methods. Nothing is validated, so unset strings stay null and enabled stays false.
/// </summary>
internal sealed class ButtonDescriptor
{
	private string name;
	private bool enabled;
	private string icon;
	private string tooltip;
	public string GetName() {
		return this.name;
	}
	public void SetName(string value) {
		this.name = value;
	}
	public bool GetEnabled() {
		return this.enabled;
	}
	public void SetEnabled(bool value) {
		this.enabled = value;
	}
	public string GetIcon() {
		return this.icon;
	}
	public void SetIcon(string value) {
		this.icon = value;
	}
	public string GetTooltip() {
		return this.tooltip;
	}
	public void SetTooltip(string value) {
		this.tooltip = value;
	}
}
