/// <summary>
/// A boxed number handed to a service call (the page of files to list).
/// </summary>
public sealed class ValueBox
{
    private readonly int value;

    public ValueBox(int value)
    {
        this.value = value;
    }

    public int GetValue() => value;
}
