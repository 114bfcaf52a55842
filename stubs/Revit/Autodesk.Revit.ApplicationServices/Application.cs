// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.ApplicationServices
{
/// <summary>The running host, as reached from a command.</summary>
public class Application : ControlledApplication
{
    public Application(string versionName, string versionNumber, string versionBuild, LanguageType language, ProductType product)
        : base(versionName, versionNumber, versionBuild, language, product)
    {
    }

    public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();

    /// <summary>The user signed in to the host.</summary>
    public string Username { get; } = System.Environment.UserName;

    /// <summary>Releases API objects the add-in no longer holds; the stand-in holds none.</summary>
    /// <summary>The content libraries by name; the stand-in's host has none set.</summary>
    public System.Collections.Generic.IDictionary<string, string> GetLibraryPaths() => new System.Collections.Generic.Dictionary<string, string>();

    public void PurgeReleasedAPIObjects()
    {
    }
}
}
