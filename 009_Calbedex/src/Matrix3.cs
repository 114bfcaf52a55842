/// <summary>
/// Holds three axis vectors, which GetXAxis, GetYAxis and GetZAxis return as stored, and checks
/// them when it is built. The constructor throws when IsNonFinite returns false for any axis, or
/// when the Y or Z axis has length at most 0.001. The X axis gets no length check. IsValid repeats
/// only the IsNonFinite test, and Identity builds the three unit axes.
/// </summary>
internal struct Matrix3
{
    private Vector32 _qx;

    private Vector32 _qy;

    private Vector32 _qz;

    public Matrix3(Vector32 qx, Vector32 qy, Vector32 qz)
    {
        if (!qx.IsNonFinite() || !qy.IsNonFinite() || !qz.IsNonFinite())
        {
            throw new System.ArgumentException(string.Format(StringTable.Get(1874128598), qx, qy, qz));
        }

        // For example, a Z axis of length 0.0005 throws here even when X and Y are unit vectors,
        // while an X axis of any length passes.
        if (qz.Length() <= 0.001 || qy.Length() <= 0.001)
        {
            throw new System.ArgumentException(string.Format(StringTable.Get(1874128513), qy, qz));
        }

        _qx = qx;
        _qy = qy;
        _qz = qz;
    }

    public Vector32 GetXAxis()
    {
        return _qx;
    }

    private void _SetQx(Vector32 qx)
    {
        _qx = qx;
    }

    public Vector32 GetYAxis()
    {
        return _qy;
    }

    private void _SetQy(Vector32 qy)
    {
        _qy = qy;
    }

    public Vector32 GetZAxis()
    {
        return _qz;
    }

    private void _SetQz(Vector32 qz)
    {
        _qz = qz;
    }

    public static Matrix3 Identity()
    {
        return new Matrix3(new Vector32(1.0, 0.0, 0.0), new Vector32(0.0, 1.0, 0.0), new Vector32(0.0, 0.0, 1.0));
    }

    public bool IsValid()
    {
        if (GetXAxis().IsNonFinite() && GetYAxis().IsNonFinite())
        {
            return GetZAxis().IsNonFinite();
        }

        return false;
    }

    public override string ToString()
    {
        return string.Format(StringTable.Get(1874128507), GetXAxis(), GetYAxis(), GetZAxis());
    }
}
