using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IMappingBuilder
{
	List<PluginWeb_LevelMapping> BuildMapping(List<RevitLevel> levels, List<LevelInfo> targets);

	/// <summary>
	/// offsets is a list of pairs, not a dictionary, so a key may appear twice and the order is
	/// kept. BuildReport returns the builder itself, so the caller can append more before calling
	/// ToString.
	/// </summary>
	StringBuilder BuildReport(List<PluginWeb_LevelMapping> mappings, List<LevelInfo> targets, List<KeyValuePair<string, double>> offsets);
}
