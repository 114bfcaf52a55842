// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.ApplicationServices
{
public enum LanguageType
{
    Unknown = -1,
    English_USA = 0,
    German = 1,
    Spanish = 2,
    French = 3,
    Italian = 4,
    Dutch = 5,
    English_GB = 16
}
}
