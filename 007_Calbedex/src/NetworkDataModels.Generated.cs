/*
 * Maps a UserProfile onto a new ItemRecord2 field by field and returns the result as IItemDetails.
 * A null profile maps to null.
 */
#pragma warning disable CS1591

internal static class UserMappingExtensions
{
	internal static IItemDetails ToUserRequest(this UserProfile value)
	{
		if (value == null)
		{
			return null;
		}
		var result = new ItemRecord2();
		result.Id = (EntityId)value.Id;
		result.Name = value.Name;
		result.Number = value.PhotoURL;
		result.IsVisible = value.IsStared;
		result.IsShared = value.IsBlocked;
		result.IsReadOnly = value.IsMFARequired;
		result.ParentId = value.SiteRightID;
		result.SetModifiedOn(value.LastUsedByUser);
		// Each module is converted with ToIssueCategory. A null Modules list leaves Children null
		// rather than empty.
		result.Children = value.Modules?.ConvertAll(x => x.ToIssueCategory());
		result.SetIsDeleted(value.BoxFolderRequired);
		result.SiteId = value.SiteID;
		result.IsHidden = value.HasBoxFolders;
		return result;
	}
}
