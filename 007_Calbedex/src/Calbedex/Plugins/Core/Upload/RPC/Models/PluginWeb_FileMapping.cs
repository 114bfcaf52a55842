/*
 * Carries the data for the file mapping step of an upload: a context holding two flags and a list
 * of per-file entries. Each entry names a local file, its mapping state, a chosen folder,
 * candidate folders and a BoxPropertyDropdown of files. Folder choices are kept as
 * PluginWeb_FileMappingFolder pairs of ID and path, and PluginWeb_FilePreview wraps raw preview
 * bytes.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
	internal class PluginWeb_FileMappingContext {
		private bool hasFolderAccess;

		private bool showSheetNumberColumn;

		/// <summary>
		/// No initial value, so Files is null until a caller assigns a list.
		/// </summary>
		private List<PluginWeb_FileMappingData> files;

		public bool HasFolderAccess {
			get {
				return this.hasFolderAccess;
			}
			set {
				this.hasFolderAccess = value;
			}
		}

		public bool ShowSheetNumberColumn {
			get {
				return this.showSheetNumberColumn;
			}
			set {
				this.showSheetNumberColumn = value;
			}
		}

		public List<PluginWeb_FileMappingData> Files {
			get {
				return this.files;
			}
			set {
				this.files = value;
			}
		}
	}
	internal class PluginWeb_FileMappingData {
		private string localFileName;

		private string nativeFileGuid;

		private FileMappingState state;

		private bool requiresResolution;

		/// <summary>
		/// A new entry starts with FolderId -1, not null, so HasValue is already true before any
		/// folder is chosen.
		/// </summary>
		private RecordId? folderId = new RecordId?((RecordId)(-1L));

		/// <summary>
		/// Folder path and sheet number both start empty rather than null.
		/// </summary>
		private string folderPath = string.Empty;

		private string sheetNumber = string.Empty;

		/// <summary>
		/// Starts as an empty dictionary, so folders can be added without first creating it.
		/// </summary>
		private Dictionary<string, PluginWeb_FileMappingFolder> candidateFolders = new Dictionary<string, PluginWeb_FileMappingFolder>();

		private BoxPropertyDropdown calbedexFiles;

		private bool isModel = false;

		public string LocalFileName {
			get {
				return this.localFileName;
			}
			set {
				this.localFileName = value;
			}
		}

		public string NativeFileGuid {
			get {
				return this.nativeFileGuid;
			}
			set {
				this.nativeFileGuid = value;
			}
		}

		public FileMappingState State {
			get {
				return this.state;
			}
			set {
				this.state = value;
			}
		}

		public bool RequiresResolution {
			get {
				return this.requiresResolution;
			}
			set {
				this.requiresResolution = value;
			}
		}

		public RecordId? FolderId {
			get {
				return this.folderId;
			}
			set {
				this.folderId = value;
			}
		}

		public string FolderPath {
			get {
				return this.folderPath;
			}
			set {
				this.folderPath = value;
			}
		}

		public string SheetNumber {
			get {
				return this.sheetNumber;
			}
			set {
				this.sheetNumber = value;
			}
		}

		public BoxPropertyDropdown CalbedexFiles {
			get {
				return this.calbedexFiles;
			}
			set {
				this.calbedexFiles = value;
			}
		}

		public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders {
			get {
				return this.candidateFolders;
			}
			set {
				this.candidateFolders = value;
			}
		}

		public bool IsModel {
			get {
				return this.isModel;
			}
			set {
				this.isModel = value;
			}
		}
	}
	internal class PluginWeb_FileMappingFolder {
		private RecordId folderId;

		/// <summary>
		/// Defaults to an empty path, so a folder given only an ID still has a non-null path.
		/// </summary>
		private string folderPath = string.Empty;

		public RecordId FolderId {
			get {
				return this.folderId;
			}
			set {
				this.folderId = value;
			}
		}

		public string FolderPath {
			get {
				return this.folderPath;
			}
			set {
				this.folderPath = value;
			}
		}
	}
	internal class PluginWeb_FilePreview {
		/// <summary>
		/// Holds the preview as raw bytes and is null until Data is set.
		/// </summary>
		private byte[] data;

		public byte[] Data {
			get {
				return this.data;
			}
			set {
				this.data = value;
			}
		}
	}
}
