// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A placed instance of a linked model.</summary>
public class RevitLinkInstance : Element
{
    internal RevitLinkInstance(Document document, ElementId id)
        : base(document, id)
    {
    }

    public static RevitLinkInstance Create(Document document, ElementId revitLinkTypeId) => document.AddLinkInstance();
}
}
