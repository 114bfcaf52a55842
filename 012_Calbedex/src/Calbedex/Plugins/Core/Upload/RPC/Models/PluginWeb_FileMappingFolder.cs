using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FileMappingFolder
{
	public EntityId FolderId { get; set; }
	public string FolderPath { get; set; } = string.Empty;
}
