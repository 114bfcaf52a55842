/*
 * Holds the fields of one box file as a plain transfer object: every property reads and writes its
 * private field directly, with no validation, defaulting or change tracking. The identifiers are
 * nullable LongKey values, so null stands for an unset id. The flags start as false, and the
 * strings, lists and dropdowns start as null until assigned. Five members carry
 * DataMemberAttribute with IsRequired set to false, which lets a data contract serializer accept
 * input that leaves them out.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
	{
		private string name;
		private string existingBoxName;
		private string externalId;
		private LongKey? masterId;
		private LongKey? areaFileId;
		private LongKey? folderId;
		private string version;
		private bool modelFile;
		private string assetTypeName;
		private List<CAD_BoxProperty> properties;
		private bool statusCodeRequired;
		private List<KeyValueRPC_IDString> selectableStatusKeyValues;
		private LongKey? selectedStatusId;
		private string path;
		private CAD_Dropdown assetTypeDropdown;
		private CAD_Dropdown statusDropdown;
   
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
        
		/// <summary>
		/// With IsRequired false, a missing ExistingBoxName during deserialization leaves the field
		/// null instead of failing.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
		public string ExistingBoxName
		{
			get
			{
				return this.existingBoxName;
			}
			set
			{
				this.existingBoxName = value;
			}
		}
       
		public string ExternalID
		{
			get
			{
				return this.externalId;
			}
			set
			{
				this.externalId = value;
			}
		}
       
		public LongKey? MasterID
		{
			get
			{
				return this.masterId;
			}
			set
			{
				this.masterId = value;
			}
		}
        
		[global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
		public LongKey? AreaFileID
		{
			get
			{
				return this.areaFileId;
			}
			set
			{
				this.areaFileId = value;
			}
		}
		
		public LongKey? FolderID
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
		
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
       		
		public bool ModelFile
		{
			get
			{
				return this.modelFile;
			}
			set
			{
				this.modelFile = value;
			}
		}
		
		public string AssetTypeName
		{
			get
			{
				return this.assetTypeName;
			}
			set
			{
				this.assetTypeName = value;
			}
		}
		
		/// <summary>
		/// The getter returns the stored list instance itself, so items added or removed through it
		/// change this object without any setter call.
		/// </summary>
		public List<CAD_BoxProperty> Properties
		{
			get
			{
				return this.properties;
			}
			set
			{
				this.properties = value;
			}
		}
		
		/// <summary>
		/// If the serialized input leaves this flag out, it keeps its default of false.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
		public bool StatusCodeRequired
		{
			get
			{
				return this.statusCodeRequired;
			}
			set
			{
				this.statusCodeRequired = value;
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
		public List<KeyValueRPC_IDString> SelectableStatusKeyValues
		{
			get
			{
				return this.selectableStatusKeyValues;
			}
			set
			{
				this.selectableStatusKeyValues = value;
			}
		}
		
		/// <summary>
		/// SelectedStatusID is stored apart from SelectableStatusKeyValues, and nothing here checks
		/// that it matches one of their keys.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
		public LongKey? SelectedStatusID
		{
			get
			{
				return this.selectedStatusId;
			}
			set
			{
				this.selectedStatusId = value;
			}
		}
       
		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}
				
		/// <summary>
		/// Both dropdowns are held by reference and are not kept in step with AssetTypeName or
		/// SelectedStatusID.
		/// </summary>
		public CAD_Dropdown AssetTypeDropdown
		{
			get
			{
				return this.assetTypeDropdown;
			}
			set
			{
				this.assetTypeDropdown = value;
			}
		}
		
		public CAD_Dropdown StatusDropdown
		{
			get
			{
				return this.statusDropdown;
			}
			set
			{
				this.statusDropdown = value;
			}
		}
    }
}
