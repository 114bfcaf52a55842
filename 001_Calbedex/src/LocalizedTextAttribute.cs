/// <summary>
/// Marks a property whose text is shown to the user and so is localized.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = false)]
public sealed class LocalizedTextAttribute : System.Attribute
{
}
