internal abstract partial class PositionedElement
{
    /// <summary>
    /// The basis is built from the first, second and third points in that order, whatever the
    /// parameter order is; the getters below read them back as its X, Y and Z axes.
    /// </summary>
    protected PositionedElement(Vector3 thirdPoint, Vector3 firstPoint, Vector3 secondPoint, double? elevation)
    {
        this.basis = new OrthoBasis(firstPoint, secondPoint, thirdPoint);
        this.elevation = elevation;
    }

    protected PositionedElement(OrthoBasis basis, double? elevation)
    {
        this.basis = basis;
        this.elevation = elevation;
    }

    public OrthoBasis GetLocation()
    {
        return this.basis;
    }

    public Vector3 GetFirstPoint()
    {
        return this.GetLocation().GetXAxis();
    }

    public Vector3 GetSecondPoint()
    {
        return this.GetLocation().GetYAxis();
    }

    public Vector3 GetThirdPoint()
    {
        return this.GetLocation().GetZAxis();
    }

    protected abstract PositionedElement.Descriptor CreateDescriptor();

    protected abstract string GetKindName();

    private readonly OrthoBasis basis;

    /// <summary>
    /// Nullable and publicly writable, unlike the readonly basis.
    /// </summary>
    public double? elevation;
}
