/// <summary>
/// Holds an immutable XML node with an identifier, a Vector3 location, an angle and source text.
/// All four are validated once in the constructor, so ToXElement writes them as attributes without
/// further checks.
/// </summary>
internal sealed class SpatialReferenceElement : XmlNodeBase
{
    private readonly string identifier;
    private readonly Vector3 location;
    private readonly double angle;
    private readonly string sourceData;

    public SpatialReferenceElement(string identifier, Vector3 location, double angle, string sourceData)
    {
        // Rejects identifiers that are null or whitespace, and the string form of Guid.Empty.
        if (string.IsNullOrWhiteSpace(identifier)) throw new System.ArgumentException(StringResolver.ResolveString(-1736887909));
        if (identifier == System.Guid.Empty.ToString()) throw new System.ArgumentException(StringResolver.ResolveString(-1736887861));
        if (!location.IsValid()) throw new System.ArgumentException(string.Format(StringResolver.ResolveString(-1736887594), StringResolver.ResolveString(-1736851375), location));
        // The range is inclusive, so exactly -360 and 360 are accepted.
        if (angle < -360d || angle > 360d) throw new System.ArgumentException(StringResolver.ResolveString(-1736887787));
        if (string.IsNullOrWhiteSpace(sourceData)) throw new System.ArgumentException(StringResolver.ResolveString(-1736888003));

        this.identifier = identifier;
        this.location = location;
        this.angle = angle;
        this.sourceData = sourceData;
    }

    public override string ElementName => StringResolver.ResolveString(-1736850997);

    public override System.Xml.Linq.XElement ToXElement()
    {
        // The attributes go onto the element built by the base class. SetAttributeValue replaces
        // any attribute of the same name already present, and turns location and angle into text.
        var element = base.ToXElement();
        element.SetAttributeValue(StringResolver.ResolveString(-1736847900), identifier);
        element.SetAttributeValue(StringResolver.ResolveString(-1736851375), location);
        element.SetAttributeValue(StringResolver.ResolveString(-1736847810), angle);
        element.SetAttributeValue(StringResolver.ResolveString(-1736867608), sourceData);
        return element;
    }
}
