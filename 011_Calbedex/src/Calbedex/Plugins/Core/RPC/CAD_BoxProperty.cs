using System;
using System.Collections.Generic;
using System.Security.Policy;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Provides class details about a box file property.
	/// </summary>
	public class CAD_BoxProperty
	{
		/// <summary>
		/// Gets or sets PropertyName.
		/// </summary>
		public string PropertyName { get; set; }

		/// <summary>
		/// Gets or sets IsEditable.
		/// </summary>
		public bool IsEditable { get; set; }

		/// <summary>
		/// Gets or sets IsEdited.
		/// </summary>
		public bool IsEdited { get; set; }

		/// <summary>
		/// Gets or sets PropertyDefinitionMasterID.
		/// </summary>
		public Int64 PropertyDefinitionMasterID { get; set; }

		/// <summary>
		/// Gets or sets PropertyType.
		/// </summary>
		public PropertyTypeEnum PropertyType { get; set; }

		/// <summary>
		/// Gets or sets TextValue.
		/// </summary>
		public string TextValue { get; set; }

		/// <summary>
		/// Gets or sets DateTimeValue.
		/// </summary>
		public Nullable<DateTime> DateTimeValue { get; set; }

		/// <summary>
		/// Gets or sets DropdownValue.
		/// </summary>
		public CAD_Dropdown DropdownValue { get; set; }

		/// <summary>
		/// Gets or sets RequiredForAssetTypes.
		/// </summary>
		public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }
	}
}
