/// <summary>
/// Marks a parameter, member or type; the optional number is kept as given.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true, Inherited = false)]
public sealed class MarkerAttribute : System.Attribute
{
    public MarkerAttribute()
    {
    }

    public MarkerAttribute(byte value)
    {
        Value = value;
    }

    public byte Value { get; }
}
