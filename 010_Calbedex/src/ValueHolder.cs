/// <summary>
/// Wraps one integer fixed at construction and returns it from GetValue.
/// </summary>
public sealed class ValueHolder
{
    private readonly int value;

    public ValueHolder(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }
}
