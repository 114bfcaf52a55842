/// <summary>
/// Marks a type with a version number; the number is kept as given.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All, Inherited = false)]
public sealed class VersionAttribute : System.Attribute
{
    public VersionAttribute(byte value)
    {
        Value = value;
    }

    public byte Value { get; }
}
