namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

/// <summary>
/// Identifies one element by up to three ids; none is required by this class.
/// </summary>
internal class BoxCommentLocationModelComponent
{
    private string authoringToolId;
    private string ifcGuid;
    private string uniqueId;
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
    public string UniqueId
    {
        get {
            var result = uniqueId;
            return result;
        }
        set => uniqueId = value;
    }
}
