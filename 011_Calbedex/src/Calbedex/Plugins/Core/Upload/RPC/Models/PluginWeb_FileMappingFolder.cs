/*
 * Pairs a folder id with its path; FolderPath starts empty rather than null, and FolderId holds
 * the EntityId default until set.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_FileMappingFolder
	{
		public EntityId FolderId
		{
			get
			{
				return this.folderId;
			}
			set
			{
				this.folderId = value;
			}
		}

		public string FolderPath
		{
			get
			{
				return this.folderPath;
			}
			set
			{
				this.folderPath = value;
			}
		}

		private EntityId folderId;

		private string folderPath = string.Empty;
	}
}
