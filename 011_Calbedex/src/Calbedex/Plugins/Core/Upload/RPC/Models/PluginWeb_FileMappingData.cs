/*
 * Holds one mapping row for a local file: its name and native GUID, mapping state, whether it
 * needs resolving, the chosen folder id and path, sheet number, a dropdown of files, candidate
 * folders keyed by string, and a model flag. Unlike the context that lists these rows, its text
 * fields and candidate map start filled with non-null defaults.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_FileMappingData
	{
		public string LocalFileName
		{
			get
			{
				return this.localFileName;
			}
			set
			{
				this.localFileName = value;
			}
		}

		public string NativeFileGuid
		{
			get
			{
				return this.nativeFileGuid;
			}
			set
			{
				this.nativeFileGuid = value;
			}
		}

		public FileMappingState State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
			}
		}

		public bool RequiresResolution
		{
			get
			{
				return this.requiresResolution;
			}
			set
			{
				this.requiresResolution = value;
			}
		}

		public EntityId? FolderId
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

		public string SheetNumber
		{
			get
			{
				return this.sheetNumber;
			}
			set
			{
				this.sheetNumber = value;
			}
		}

		public BoxPropertyDropdown CalbedexFiles
		{
			get
			{
				return this.calbedexFiles;
			}
			set
			{
				this.calbedexFiles = value;
			}
		}

		public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders
		{
			get
			{
				return this.candidateFolders;
			}
			set
			{
				this.candidateFolders = value;
			}
		}

		public bool IsModel
		{
			get
			{
				return this.isModel;
			}
			set
			{
				this.isModel = value;
			}
		}

		private string localFileName;

		private string nativeFileGuid;

		private FileMappingState state;

		private bool requiresResolution;

		/// <summary>
		/// Starts as -1 wrapped in a value, not null, so a HasValue test is true even before any
		/// folder is chosen.
		/// </summary>
		private EntityId? folderId = new EntityId?((EntityId)(-1L));

		private string folderPath = string.Empty;

		private string sheetNumber = string.Empty;

		private BoxPropertyDropdown calbedexFiles;

		/// <summary>
		/// Starts empty; as a Dictionary, Add with a key already present throws, while the indexer
		/// replaces the old folder.
		/// </summary>
		private Dictionary<string, PluginWeb_FileMappingFolder> candidateFolders = new Dictionary<string, PluginWeb_FileMappingFolder>();

		private bool isModel;
	}
}
