using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
{
	public PluginWeb_LevelMapping(BoxLevelRecord level)
	{
		Name = level.Name;
		Guid = level.Guid;
		Elevation = level.GetElevation();
		SourceGuids = level.SourceLevelGuids;
		// Dropdown options start null and are expected to be supplied later, separately from the
		// level data copied from the record.
		CalbedexLevels = null;
		SelectedCalbedexLevel = level.MatchingCalbedexLevel;
		IsMappedInitially = level.IsMappedInitially();
		// Export choice is the inverse of the record's ignored flag: an ignored level starts
		// unchecked.
		IsChosenForExport = !level.IsIgnored();
		// Every mapping row starts disabled regardless of its mapped or ignored state.
		IsEnabled = false;
	}
	public BoxPropertyDropdown CalbedexLevels { get; set; }
	public string NewLevelName { get; set; }
	public CalbedexLevel SelectedCalbedexLevel { get; set; }
	public bool IsMappedInitially { get; set; }
}
