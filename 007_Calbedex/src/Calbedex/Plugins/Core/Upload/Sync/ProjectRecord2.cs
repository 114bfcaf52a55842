/*
 * An OperationResult that also carries one FileRecord3 through a plain read-write ExistingFile
 * property with no checks.
 */
using TalbeZa.Core;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.Upload.Sync;

internal sealed class ProjectRecord2 : OperationResult
{
	private FileRecord3 existingFile;

	public FileRecord3 ExistingFile
	{
		get
		{
			return existingFile;
		}
		set
		{
			existingFile = value;
		}
	}
}
