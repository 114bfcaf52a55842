/// <summary>
/// Stores one name string, read and written through INameHolder's accessors.
/// </summary>
internal sealed class TagParameter : INameHolder
{
    private string name;

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }
}
