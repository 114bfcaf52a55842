// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A linked model file: the link's type, named after the file.</summary>
public class RevitLinkType : Element
{
    internal RevitLinkType(Document document, ElementId id, ModelPath path)
        : base(document, id)
    {
        Name = System.IO.Path.GetFileName(path.UserVisiblePath);
    }

    public static LinkLoadResult Create(Document document, ModelPath path, RevitLinkOptions options) => new LinkLoadResult(document.AddLinkType(path).Id);

    /// <summary>Loads the linked file again; the stand-in's links hold nothing to reload.</summary>
    public LinkLoadResult Reload() => new LinkLoadResult(Id);
}
}
