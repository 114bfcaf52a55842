// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public class ElementId : IEquatable<ElementId>
{
    public static readonly ElementId InvalidElementId = new ElementId(-1L);

    public ElementId(long id)
    {
        Value = id;
    }

    public ElementId(BuiltInCategory category)
        : this((long)category)
    {
    }

    public long Value { get; }

    public bool Equals(ElementId other) => other is object && other.Value == Value;

    public override bool Equals(object obj) => Equals(obj as ElementId);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);

    public static bool operator !=(ElementId a, ElementId b) => !(a == b);
}
}
