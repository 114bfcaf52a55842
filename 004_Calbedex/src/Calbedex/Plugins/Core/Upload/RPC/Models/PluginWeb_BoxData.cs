/*
 * Builds the box-creation payload from a BoxFolderSource, from a DirectoryNode plus an
 * IProjectCatalog, or from GetDefault. Each path falls back to an empty BoxName and a folder id of
 * -1. A folder id of null or -1 sends Path to DirectoryNode.DefaultPath in the first factory. The
 * DirectoryNode overload tolerates null arguments at every step.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	/// <summary>
	/// Contains the information needed to create boxes.
	/// </summary>
	public class PluginWeb_BoxData
	{
		private string _boxName = string.Empty;
		private EntityId? _masterId;
		private EntityId? _folderId = (EntityId)(-1L);
		private string _path = DirectoryNode.DefaultPath;
		private string _version = Box.DefaultVersionNo;
		private bool _statusCodeRequired = false;
		private EntityId? _selectedStatusId = null;
		private BoxPropertyDropdown _statusDropdown = null;

		[DataMember(IsRequired = false)]
		public string BoxName { get => _boxName; set => _boxName = value; }

		public EntityId? MasterId { get => _masterId; set => _masterId = value; }

		public EntityId? FolderId { get => _folderId; set => _folderId = value; }

		public string Path { get => _path; set => _path = value; }

		public string Version { get => _version; set => _version = value; }

		public bool StatusCodeRequired { get => _statusCodeRequired; set => _statusCodeRequired = value; }

		public EntityId? SelectedStatusId { get => _selectedStatusId; set => _selectedStatusId = value; }

		public BoxPropertyDropdown StatusDropdown { get => _statusDropdown; set => _statusDropdown = value; }

		public static PluginWeb_BoxData From(BoxFolderSource boxFile)
		{
			// A null FileId becomes folder -1. Both null and -1 select DefaultPath, so
			// GetFolderPath is asked only for a real id.
			var fileId = boxFile.FileId;
			var pluginWebBoxData = new PluginWeb_BoxData()
			{
				BoxName = boxFile.GetBoxName() ?? string.Empty,
				FolderId = fileId ?? (EntityId)(-1L),
				Path = fileId == null || (long?)fileId == -1 ? DirectoryNode.DefaultPath : boxFile.GetFolderPath(),
				MasterId = boxFile.GetMasterId(),
				Version = boxFile.GetVersion(),
				SelectedStatusId = boxFile.GetSelectedBoxStatusGuid(),
				StatusCodeRequired = boxFile.GetStatusCodeRequired(),
				StatusDropdown = boxFile.GetBoxStatusDropdown()
			};

			return pluginWebBoxData;
		}

		public static PluginWeb_BoxData From(DirectoryNode boxFile, IProjectCatalog boxData)
		{
			// Finds the catalog status with id -988, then the box property whose id equals that
			// status's id. Both results feed the selected status id and the status dropdown.
			var boxStatus = boxData?.GetStatuses()?.FirstOrDefault(e => (long?)e?.GetId() == -988);
			var propertyDropdown = boxFile?.GetProperties()?.FirstOrDefault(e => (long?)e?.GetId() == (long?)boxStatus?.GetId());

			var result = new PluginWeb_BoxData()
			{
				BoxName = boxFile?.GetName() ?? string.Empty,
				FolderId = (EntityId)(boxFile?.GetFolderId() ?? -1L),
				Path = boxFile?.GetFolderId() == -1 ? DirectoryNode.DefaultPath : boxFile?.GetPath(),
				MasterId = boxFile?.GetMasterId(),
				Version = boxFile?.GetVersion(),
				SelectedStatusId = EntityId.TryParse(propertyDropdown?.GetMetadata()?.Key, out EntityId id) ? id : default(EntityId?),
				StatusCodeRequired = boxData?.HasAccess() ?? false,
				StatusDropdown = DropdownFactory.GetStatusDropdown(boxStatus, propertyDropdown)
			};

			return result;
		}

		public static PluginWeb_BoxData GetDefault()
		{
			// Unlike the field initializers, this sets Path to null and MasterId to -1.
			return new PluginWeb_BoxData
			{
				BoxName = string.Empty,
				FolderId = (EntityId)(-1L),
				Path = null,
				MasterId = (EntityId)(-1L),
				Version = Box.DefaultVersionNo,
				SelectedStatusId = null,
				StatusCodeRequired = false,
				StatusDropdown = null
			};
		}
	}
}
