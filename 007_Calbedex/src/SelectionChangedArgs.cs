/// <summary>
/// Event data carrying selected and focused flags.
/// </summary>
internal sealed class SelectionChangedArgs : System.EventArgs {
	public bool IsSelected;
	public bool IsFocused;
}
