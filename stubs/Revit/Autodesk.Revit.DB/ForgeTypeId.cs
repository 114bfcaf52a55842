// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
/// <summary>An identifier of a unit, spec or symbol (for example "autodesk.unit.unit:meters-1.0.1").</summary>
public class ForgeTypeId : IEquatable<ForgeTypeId>
{
    public ForgeTypeId()
        : this(string.Empty)
    {
    }

    public ForgeTypeId(string typeId)
    {
        TypeId = typeId;
    }

    public string TypeId { get; }

    public bool Equals(ForgeTypeId other) => other is object && other.TypeId == TypeId;

    public override bool Equals(object obj) => Equals(obj as ForgeTypeId);

    public override int GetHashCode() => TypeId.GetHashCode();

    public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);

    public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);

    public override string ToString() => TypeId;
}
}
