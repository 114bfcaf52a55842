/// <summary>
/// Viewport rectangle given as left, top, width and height, plus a visibility flag.
/// </summary>
internal sealed class ViewportState {
	public double Left;
	public double Top;
	public double Width;
	public double Height;
	public bool IsVisible;
}
