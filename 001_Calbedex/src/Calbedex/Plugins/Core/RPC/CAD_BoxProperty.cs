/*
 * Describes one property of a box as a plain holder whose accessors pass straight through to
 * private fields. The value can sit in any of three fields: text, nullable date or dropdown.
 * Nothing here ties the filled field to PropertyType, and a null DateTimeValue means no date is
 * set.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
	{
		private string propertyName;
		private bool isEditable;
		private bool isEdited;
		private LongKey propertyDefinitionMasterId;
		private PropertyTypeEnum propertyType;
		private string textValue;
		private DateTime? dateTimeValue;
		private CAD_Dropdown dropdownValue;
		private List<AssetTypeEnum> requiredForAssetTypes;
   		
		public string PropertyName
		{
			get
			{
				return this.propertyName;
			}
			set
			{
				this.propertyName = value;
			}
		}
		 
		/// <summary>
		/// IsEditable and IsEdited are independent flags that both start false, and setting
		/// IsEdited does not check IsEditable.
		/// </summary>
		public bool IsEditable
		{
			get
			{
				return this.isEditable;
			}
			set
			{
				 this.isEditable = value;
			}
		}
		  
		public bool IsEdited
		{
			get
			{
				return this.isEdited;
			}
			set
			{
				this.isEdited = value;
			}
		}
		 
		public LongKey PropertyDefinitionMasterID
		{
			get
			{
				return this.propertyDefinitionMasterId;
			}
			set
			{
				this.propertyDefinitionMasterId = value;
			}
		}
		 
		public PropertyTypeEnum PropertyType
		{
			get
			{
				return this.propertyType;
			}
			set
			{
				this.propertyType = value;
			}
		}
		 
		public string TextValue
		{
			get
			{
				return this.textValue;
			}
			set
			{
				this.textValue = value;
			}
		}
		
		public DateTime? DateTimeValue
		{
			get
			{
				return this.dateTimeValue;
			}
			set
			{
				this.dateTimeValue = value;
			}
		}
		
		public CAD_Dropdown DropdownValue
		{
			get
			{
				return this.dropdownValue;
			}
			set
			{
				this.dropdownValue = value;
			}
		}
		
		/// <summary>
		/// This list is null until assigned, and the getter hands out the stored list itself.
		/// </summary>
		public List<AssetTypeEnum> RequiredForAssetTypes
		{
			get
			{
				return this.requiredForAssetTypes;
			}
			set
			{
				this.requiredForAssetTypes = value;
			}
		}
    }
}
