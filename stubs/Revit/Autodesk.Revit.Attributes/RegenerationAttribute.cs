// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.Attributes
{
[AttributeUsage(AttributeTargets.Class)]
public sealed class RegenerationAttribute : Attribute
{
    public RegenerationAttribute(RegenerationOption option)
    {
    }
}
}
