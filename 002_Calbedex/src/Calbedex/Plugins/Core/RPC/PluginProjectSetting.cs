/*
 * Carries one project's settings for a plugin: its name and identifiers, CAD rights, application
 * types, display flags and access levels.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class PluginProjectSetting
	{
		public string ProjectName { get; set; }

		/// <summary>
		/// The IDs are nullable, so they may be absent; check HasValue before use.
		/// </summary>
		public EntityId? ProjectID { get; set; }

		public int? SiteRightID { get; set; }

		public int? SiteID { get; set; }

		public List<CADModulesEnum> CADRights { get; set; }

		public List<ApplicationTypeEnum> ApplicationType { get; set; }

		public bool IsFavorited { get; set; }

		public string PhotoURL { get; set; }

		public bool IsBlocked { get; set; }

		/// <summary>
		/// This member and the three below carry DataMember(IsRequired = false); if never set, they
		/// stay false or the enum's zero value.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool MFARequired { get; set; }

		[DataMember(IsRequired = false)]
		public FieldLevelEnum FieldLevel { get; set; }

		[DataMember(IsRequired = false)]
		public BoxLevelEnum BoxLevel { get; set; }

		[DataMember(IsRequired = false)]
		public bool HasFolderAccess { get; set; }
	}
}
