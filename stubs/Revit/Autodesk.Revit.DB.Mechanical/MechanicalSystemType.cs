// Stand-in for Revit's API: only the members that the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
public class MechanicalSystemType : MEPSystemType
{
    public MechanicalSystemType(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
