/*
 * Maps one element, named by its authoring tool id and IfcGuid, to a color string; the color text
 * is stored as given, with no parsing or format check.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class BoxCommentLocationModelColoring
{
    private string authoringToolId;
    private string ifcGuid;
    private string color;
    public string AuthoringToolId {
        get {
            return authoringToolId;
        }
        set => authoringToolId = value;
    }
    public string IfcGuid
    {
        get {
            return ifcGuid;
        }
        set => ifcGuid = value;
    }
    public string Color
    {
        get {
            return color;
        }
        set => color = value;
    }
}
