/// <summary>
/// A PositionedElement with an extra Offset. Both constructors hand the geometry and the optional
/// elevation to the base, store the last argument as Offset and assign elevation again, and the
/// class reports the Above descriptor.
/// </summary>
sealed class AngleOffsetConstraint : PositionedElement
{
    public double Offset;

    public AngleOffsetConstraint(Vector3 a, Vector3 b, Vector3 c, double? d, double e) : base(a, b, c, d)
    {
        Offset = e;
        elevation = d;
    }

    public AngleOffsetConstraint(OrthoBasis a, double? b, double c) : base(a, b)
    {
        Offset = c;
        elevation = b;
    }

    protected override PositionedElement.Descriptor CreateDescriptor()
    {
        return PositionedElement.Descriptor.Above;
    }

    protected override string GetKindName()
    {
        return "AbovePunchingPlne";
    }
}
