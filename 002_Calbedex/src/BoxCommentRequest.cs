/*
 * Carries one box comment's id, title, text, reference, location, model entries and status.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

internal sealed class BoxCommentRequest
{
    public string Id;
    public string Title;
    public string Text;
    public string Reference;
    public BoxCommentLocationModel Location;
    public List<ModelRecord> Entries;
    public string Status;
}
