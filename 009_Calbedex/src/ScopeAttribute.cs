/// <summary>
/// Attribute for constructors, methods, properties and delegates that stores one scope string given
/// at construction and exposes it read-only.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Delegate)]
public sealed class ScopeAttribute : System.Attribute
{
	private readonly string scope;

	public ScopeAttribute([MarkerAttribute3] string scope)
	{
		this.scope = scope;
	}

	[MarkerAttribute3]
	public string Scope
	{
		get { return scope; }
	}
}
