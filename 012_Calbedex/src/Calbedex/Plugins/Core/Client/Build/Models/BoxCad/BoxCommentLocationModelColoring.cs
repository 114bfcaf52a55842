namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

/// <summary>
/// Links a colour to an element by tool id or IFC GUID; both may be set or null, and Color is an
/// unparsed string.
/// </summary>
internal class BoxCommentLocationModelColoring
{
    private string authoringToolId;
    private string ifcGuid;
    private string color;
    public string AuthoringToolId {
        get {
            var result = authoringToolId;
            return result;
        }
        set => authoringToolId = value;
    }
    public string IfcGuid
    {
        get {
            var result = ifcGuid;
            return result;
        }
        set => ifcGuid = value;
    }
    public string Color
    {
        get {
            var result = color;
            return result;
        }
        set => color = value;
    }
}
