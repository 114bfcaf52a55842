/// <summary>
/// Holds a source node, a fallback initially null, and an active flag set true.
/// </summary>
[VersionAttribute(2)]
[PayloadAttribute(0)]
internal sealed class Binding2
{
	public Node Source;

	public Node Fallback;

	public bool IsActive;

	public Binding2(Node e)
	{
		Source = e;
		Fallback = null;
		IsActive = true;
	}
}
