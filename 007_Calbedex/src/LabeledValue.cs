/// <summary>
/// Pairs a Vector3 with an optional tag object and renders both through a looked-up format string.
/// </summary>
internal struct LabeledValue
{
    public Vector3 vector;
    public object tag;

    public LabeledValue(Vector3 vector, object tag = null)
    {
        this.vector = vector;
        this.tag = tag;
    }

    public override string ToString()
    {
        var format = ResourceStringLoader.LookupString(1372517268);
        return string.Format(format, vector, tag);
    }
}
