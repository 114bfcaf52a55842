/*
 * Converts a user account into an issue record and returns null for a null user. Each user field
 * goes to a differently named record setter, one per field. Modules are mapped one by one through
 * FeatureKindMapper, and a null module list gives null types.
 */
using System.Collections.Generic;
using ModuleRecord = Calbedex.Plugins.Core.RPC.CADModulesEnum;

internal static class UserExtensions
{
    internal static IIssueRecord ToUserDto(this UserAccount user)
    {
        if (user == null)
        {
            return null;
        }

        var record = new IssueRecord();
        record.SetIssueId((Identifier2)user.Id);
        record.SetId(user.Name);
        record.SetTitle(user.PhotoURL);
        record.SetClosed(user.IsStared);
        record.SetLocked(user.IsBlocked);
        record.SetArchived(user.IsMFARequired);
        // SiteRightID, and SiteID below, are wrapped as nullable longs that always hold a value.
        record.SetAssigneeId(new long?(user.SiteRightID));
        record.UploadedAt(user.LastUsedByUser);
        List<ModuleRecord> modules = user.Modules;
        List<PluginFeature> features = modules != null
            ? modules.ConvertAll<PluginFeature>(FeatureKindMapper.ToFeatureKind)
            : null;
        record.SetTypes(features);
        record.IsPending(user.BoxFolderRequired);
        record.SetParentId(new long?(user.SiteID));
        record.SetPinned(user.HasBoxFolders);
        return record;
    }
}
