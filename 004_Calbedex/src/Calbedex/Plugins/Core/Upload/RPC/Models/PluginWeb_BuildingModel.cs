/*
 * Holds a building model's ids, main native file guid, external id and file name as plain settable
 * data, with no logic or validation.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_BuildingModel
	{
		private EntityId _id;
		private EntityId _buildingId;
		private string _mainNativeFileGuid;
		private string _externalId;
		private string _fileName;

		public EntityId Id { get => _id; set => _id = value; }
		public EntityId BuildingId { get => _buildingId; set => _buildingId = value; }
		public string MainNativeFileGuid { get => _mainNativeFileGuid; set => _mainNativeFileGuid = value; }
		public string ExternalId { get => _externalId; set => _externalId = value; }
		public string FileName { get => _fileName; set => _fileName = value; }
	}
}
