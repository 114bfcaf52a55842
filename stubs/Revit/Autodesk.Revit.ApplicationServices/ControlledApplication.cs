// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.ApplicationServices
{
/// <summary>The running host as the add-in sees it at startup.</summary>
public class ControlledApplication
{
    public ControlledApplication(string versionName, string versionNumber, string versionBuild, LanguageType language, ProductType product)
    {
        VersionName = versionName;
        VersionNumber = versionNumber;
        VersionBuild = versionBuild;
        Language = language;
        Product = product;
    }

    public string VersionName { get; }

    public string VersionNumber { get; }

    public string VersionBuild { get; }

    public LanguageType Language { get; }

    public ProductType Product { get; }
}
}
