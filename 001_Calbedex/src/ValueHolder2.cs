/// <summary>
/// Holds one int fixed at construction and returns it through GetValue.
/// </summary>
public sealed class ValueHolder2
{
    private readonly int _value;
    public ValueHolder2(int value)
    {
        _value = value;
    }
    public int GetValue() => _value;
}
