// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI
{
public class DockablePaneId
{
    public DockablePaneId(Guid guid)
    {
        Guid = guid;
    }

    public Guid Guid { get; }

    public override bool Equals(object obj) => obj is DockablePaneId other && other.Guid == Guid;

    public override int GetHashCode() => Guid.GetHashCode();

    public override string ToString() => Guid.ToString();

    public static bool operator ==(DockablePaneId a, DockablePaneId b) => Equals(a, b);

    public static bool operator !=(DockablePaneId a, DockablePaneId b) => !Equals(a, b);
}
}
