/// <summary>
/// Marks a small value type meant to be kept compact.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All, Inherited = false)]
public sealed class CompactAttribute : System.Attribute
{
}
