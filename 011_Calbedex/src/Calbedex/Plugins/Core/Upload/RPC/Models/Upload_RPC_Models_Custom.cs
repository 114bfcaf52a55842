/*
 * Defines upload call models: a Guid-keyed pair whose text form is its value if that value is a
 * string, and level data with elevation, view ids, a level dropdown and mapping flags.
 */
using Calbedex.Plugins.Abstractions.RestAPI;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.RestAPI.v2.Models;
using System;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
internal class KeyValueRPC_IDObject
{
	public Guid Key { get; set; }

	public object Value { get; set; }

	public override string ToString()
	{
		// Yields null for any non-string Value, since no conversion is done.
		return Value as string;
	}
}
internal class PluginWeb_LevelData
:
Plugin_AbstractData {
	public double Elevation { get; set; }

	public System.Collections.Generic.List<string> ViewGuids { get; set; }

	public Calbedex.Plugins.Core.RPC.CAD_Dropdown CalbedexLevels { get; set; }

	public string NewLevelName { get; set; }

	public v2_API_Custom_Models.MappedCADLevelsOptionDTO SelectedCalbedexLevel { get; set; }

	public bool IsMappedInitially { get; set; }

	public bool NoLevelMappingSelected { get; set; }

	public bool IsLevelMappable { get; set; }
}
}
