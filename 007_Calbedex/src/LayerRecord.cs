/// <summary>
/// Mutable record of a name, an owning Layer, a tag and a long timestamp, each held in a private
/// field and read or written through a get/set method pair with no checks.
/// </summary>
internal sealed class LayerRecord
{
    private string name;

    private Layer owner;

    private string tag;

    private long timestamp;

    public string GetName()
    {
        return name;
    }

    public void SetName(string e)
    {
        name = e;
    }

    public Layer GetOwner()
    {
        return owner;
    }

    public void SetOwner(Layer e)
    {
        owner = e;
    }

    public string GetTag()
    {
        return tag;
    }

    public void SetTag(string e)
    {
        tag = e;
    }

    public long GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(long e)
    {
        timestamp = e;
    }
}
