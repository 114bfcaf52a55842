/*
 * Plain property bag for a user account: ids, name, photo URL, status flags, last use time,
 * modules and box folder settings. Nothing here validates or links the values.
 */
using System.Collections.Generic;

internal sealed class UserAccount
{
	public long Id { get; set; }

	public string Name { get; set; }

	public string PhotoURL { get; set; }

	public bool IsStared { get; set; }

	public bool IsBlocked { get; set; }

	public bool IsMFARequired { get; set; }

	public long SiteRightID { get; set; }

	public System.DateTime? LastUsedByUser { get; set; }

	public List<Module> Modules { get; set; }

	public bool BoxFolderRequired { get; set; }

	public long SiteID { get; set; }

	/// <summary>
	/// Kept alongside CanSetBoxFolders as an independent property; nothing keeps the two in step,
	/// so setting one leaves the other unchanged.
	/// </summary>
	[System.Obsolete("Use CanSetBoxFolders instead")]
	public bool HasBoxFolders { get; set; }

	public bool CanSetBoxFolders { get; set; }

}
