/*
 * Holds one folder's id, name, optional parent id, write permission, child folders and the
 * metadata ids required for drawings and for models, each as a get/set property over a private
 * field. The static factory copies these from an ItemGroup but never fills Children, which the
 * caller must populate.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
		private EntityId m_id;
		private string m_name;
		private EntityId? m_parentId;
		private bool m_hasWritePermission;
		/// <summary>
		/// These lists start empty, so a new folder exposes null here only if a setter assigns it.
		/// </summary>
		private List<PluginWeb_Folder> m_children = new List<PluginWeb_Folder>();
		private List<EntityId> m_requiredDrawingmetaData = new List<EntityId>();
		private List<EntityId> m_requiredModelMetaData = new List<EntityId>();

		public EntityId ID { get => m_id; set => m_id = value; }

		public string Name { get => m_name; set => m_name = value; }

		public EntityId? ParentID { get => m_parentId; set => m_parentId = value; }

		public bool HasWritePermission { get => m_hasWritePermission; set => m_hasWritePermission = value; }

		public List<PluginWeb_Folder> Children { get => m_children; set => m_children = value; }

		public List<EntityId> RequiredDrawingMetaData { get => m_requiredDrawingmetaData; set => m_requiredDrawingmetaData = value; }

		public List<EntityId> RequiredModelMetaData { get => m_requiredModelMetaData; set => m_requiredModelMetaData = value; }


		public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(ItemGroup boxFolder)
        {
			var pluginFolder = new PluginWeb_Folder();

			pluginFolder.ID = boxFolder.GetId();
			pluginFolder.Name = boxFolder.GetName();
			pluginFolder.ParentID = boxFolder.GetParentId();
			pluginFolder.HasWritePermission = boxFolder.HasWritePermission();
			// A null result from the ItemGroup becomes an empty list, so both required-metadata
			// lists stay non-null after the factory.
			pluginFolder.RequiredDrawingMetaData = boxFolder.GetRequiredDrawingMetaData() ?? new List<EntityId>();
			pluginFolder.RequiredModelMetaData = boxFolder.GetRequiredModelMetaData() ?? new List<EntityId>();

			return pluginFolder;
		}
	}
}
