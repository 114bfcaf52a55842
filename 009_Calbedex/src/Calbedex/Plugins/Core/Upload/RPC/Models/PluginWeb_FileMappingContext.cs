/*
 * Groups the file rows for a mapping view with two flags, folder access and whether to show a
 * sheet number column.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal class PluginWeb_FileMappingContext
{
	private bool hasFolderAccess;
	private bool showSheetNumberColumn;
	/// <summary>
	/// This field has no initializer, so Files is null until it is assigned.
	/// </summary>
	private List<PluginWeb_FileMappingData> files;

	public bool HasFolderAccess
	{
		get { return this.hasFolderAccess; }
		set { this.hasFolderAccess = value; }
	}

	public bool ShowSheetNumberColumn
	{
		get { return this.showSheetNumberColumn; }
		set { this.showSheetNumberColumn = value; }
	}

	public List<PluginWeb_FileMappingData> Files
	{
		get { return this.files; }
		set { this.files = value; }
	}
}
