using System;

/// <summary>
/// CacheKey - identifies a geometry type by its name and unit system
/// </summary>
internal sealed class CacheKey : IEquatable<CacheKey>
{
    private readonly string m__name;
    private readonly ObjectKind m__scope;
    /// <summary>
    /// The owner is kept only for GetOwner and takes no part in equality, so two different geometry
    /// types with the same name and units are equal keys.
    /// </summary>
    private readonly GeometryTypeBase m__owner;

    /// <summary>
    /// Constructor - reads name and units of the geometry type
    /// </summary>
    /// <param name="owner"></param>
    public CacheKey(GeometryTypeBase owner)
    {
        m__owner = owner;
        // Name and units are read once at construction, so later changes on the owner do not
        // change this key or its hash.
        m__name = owner.GetName();
        m__scope = owner.GetUnits();
    }

    /// <summary>
    /// Name of the geometry type
    /// </summary>
    /// <returns></returns>
    public string GetName()
    {
        return m__name;
    }

    /// <summary>
    /// Unit system of the geometry type
    /// </summary>
    /// <returns></returns>
    public ObjectKind GetScope()
    {
        return m__scope;
    }

    /// <summary>
    /// Geometry type the key was made from
    /// </summary>
    /// <returns></returns>
    public GeometryTypeBase GetOwner()
    {
        return m__owner;
    }

    /// <summary>
    /// Equality check
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(CacheKey other)
    {
        if (other is null)
            return false;

        // Name comparison is ordinal and case-sensitive; a key built from a geometry type with a
        // null name throws here.
        return GetName().Equals(other.GetName()) && GetScope() == other.GetScope();
    }

    /// <summary>
    /// Overrider Equals
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        var other = obj as CacheKey;

        if (other is null)
            return false;

        return GetName().Equals(other.GetName()) && GetScope() == other.GetScope();
    }

    /// <summary>
    /// Overrider GetHashCode
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Hash is built from the same two fields Equals compares, so equal keys hash alike, e.g.
        // "Wall" with Metric hashes "WallMetric".
        return (GetName() + GetScope().ToString()).GetHashCode();
    }
}
