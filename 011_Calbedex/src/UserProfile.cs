/*
 * Carries one user's profile data: flags, site ids, last use time and CAD module list.
 */
using Module_ModulesR4 = Calbedex.Plugins.Core.RPC.CADModulesEnum;
using System;
using System.Collections.Generic;

internal sealed class UserProfile
{
	public long Id { get; set; }

	public string Name { get; set; }

	public string PhotoURL { get; set; }

	public bool IsStared { get; set; }

	public bool IsBlocked { get; set; }

	public bool IsMFARequired { get; set; }

	public long SiteRightID { get; set; }

	public DateTime? LastUsedByUser { get; set; }

	/// <summary>
	/// Not initialized here, so it is null until assigned.
	/// </summary>
	public List<Module_ModulesR4> Modules { get; set; }

	public bool BoxFolderRequired { get; set; }

	public long SiteID { get; set; }

	/// <summary>
	/// Kept for existing callers; the attribute points to CanSetBoxFolders, but the two values are
	/// not linked to each other.
	/// </summary>
	[Obsolete("Use CanSetBoxFolders instead")]
	public bool HasBoxFolders { get; set; }

	public bool CanSetBoxFolders { get; set; }
}
