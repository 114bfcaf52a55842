/// <summary>
/// Attribute carrying one string value on methods, properties, fields or parameters; Value returns
/// it exactly as the constructor stored it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
public sealed class KeyAttribute : System.Attribute
{
    private readonly string value;

    public KeyAttribute([MarkerAttribute3] string value)
    {
        this.value = value;
    }

    [MarkerAttribute3] public string Value => value;
}
