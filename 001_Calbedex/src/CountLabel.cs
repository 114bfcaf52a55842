/// <summary>
/// Holds a mutable integer count and a string label, each read and written through its own getter
/// and setter.
/// </summary>
public sealed class CountLabel
{
    private int count;

    private string label;

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }
}
