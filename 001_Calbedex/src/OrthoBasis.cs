/// <summary>
/// Holds three axis vectors for a 3D orientation, fixed at construction since the setters are
/// private. The constructor rejects any non-finite axis and any Y or Z axis of length 0.001 or
/// less, while X may be any finite vector, even zero. CreateIdentity builds the unit X, Y and Z
/// axes. IsValid rechecks finiteness only.
/// </summary>
internal struct OrthoBasis
{
    private Vector3 _x;
    private Vector3 _y;
    private Vector3 _z;

    public OrthoBasis(Vector3 x, Vector3 y, Vector3 z) : this()
    {
        if (!x.IsFinite() || !y.IsFinite() || !z.IsFinite())
        {
            throw new System.ArgumentException(string.Format("Values of View3D may not be .zero! Sent values: x: {0}, y: {1}, z: {2}", x, y, z));
        }
        if (z.Length() <= 0.001 || y.Length() <= 0.001)
        {
            throw new System.ArgumentException(string.Format("Z and Y may not shorter than Square Tolerance 0.001! Sent values: y: {0}, z: {1}", y, z));
        }

        SetXAxis(x);
        SetYAxis(y);
        SetZAxis(z);
    }

    public Vector3 GetXAxis() { return _x; }
    private void SetXAxis(Vector3 value) { _x = value; }

    public Vector3 GetYAxis() { return _y; }
    private void SetYAxis(Vector3 value) { _y = value; }

    public Vector3 GetZAxis() { return _z; }
    private void SetZAxis(Vector3 value) { _z = value; }

    public static OrthoBasis CreateIdentity()
    {
        return new OrthoBasis(new Vector3(1d, 0d, 0d), new Vector3(0d, 1d, 0d), new Vector3(0d, 0d, 1d));
    }

    public bool IsValid()
    {
        return GetXAxis().IsFinite() && GetYAxis().IsFinite() && GetZAxis().IsFinite();
    }

    public override string ToString()
    {
        return string.Format("Column X: {0}, Column Y: {1}, Column Z: {2}", GetXAxis(), GetYAxis(), GetZAxis());
    }
}
