/// <summary>
/// Attribute, repeatable on methods and parameters, that carries a label, a hint and an integer
/// priority.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class OptionAttribute : System.Attribute
{
	[MarkerAttribute3]
	public string Label { get; set; }

	public int Priority { get; set; }

	[MarkerAttribute3]
	public string Hint { get; set; }
}
