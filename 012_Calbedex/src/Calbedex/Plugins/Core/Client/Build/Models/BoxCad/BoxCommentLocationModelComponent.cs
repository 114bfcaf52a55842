/*
 * Identifies one model element by three string keys, AuthoringToolId, IfcGuid and UniqueId; any of
 * them may be null, and nothing here requires at least one of them or checks that they agree.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class BoxCommentLocationModelComponent
{
    private string authoringToolId;
    private string ifcGuid;
    private string uniqueId;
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
    public string UniqueId
    {
        get {
            return uniqueId;
        }
        set => uniqueId = value;
    }
}
