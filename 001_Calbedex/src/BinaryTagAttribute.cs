/// <summary>
/// Marks a type or member with a tag number; the number is kept as given.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true, Inherited = false)]
public sealed class BinaryTagAttribute : System.Attribute
{
    public BinaryTagAttribute(byte value)
    {
        Value = value;
    }

    public byte Value { get; }
}
