/// <summary>
/// Where Geometry.LocatePoint finds a point against a ring.
/// </summary>
internal enum PointLocation
{
    IsOn,
    IsInside,
    IsOutside
}
