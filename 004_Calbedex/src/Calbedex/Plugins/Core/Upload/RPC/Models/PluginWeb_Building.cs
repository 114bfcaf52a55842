/*
 * Converts a BimBuilding into the minimal building record sent to the plugin. It casts both ids to
 * EntityId and appends ConfigKeys.PngIconResizeKey to a non-empty icon URL.
 */
using Calbedex.Plugins.Core.Services.Implementation.Configuration;
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	/// <summary>
	/// Only necessary params to be included in the Plugin end, should go here.
	/// </summary>
	internal class PluginWeb_Building
	{
		private EntityId _buildingId;
		private EntityId _buildingBaseId;
		private string _name;
		private string _iconUrl;

		public EntityId BuildingId { get => _buildingId; set => _buildingId = value; }
		public EntityId BuildingBaseId { get => _buildingBaseId; set => _buildingBaseId = value; }
		public string Name { get => _name; set => _name = value; }
		public string IconUrl { get => _iconUrl; set => _iconUrl = value; }

		public static PluginWeb_Building From(BimBuilding bimBimBuilding)
		{
			return new PluginWeb_Building()
			{
				BuildingBaseId = (EntityId)bimBimBuilding.GetBuildingBaseId(),
				BuildingId = (EntityId)bimBimBuilding.GetBuildingId(),
				Name = bimBimBuilding.GetName(),
				IconUrl = string.IsNullOrEmpty(bimBimBuilding.GetIconUrl()) ? string.Empty : bimBimBuilding.GetIconUrl() + ConfigKeys.PngIconResizeKey
			};
		}
	}
}
