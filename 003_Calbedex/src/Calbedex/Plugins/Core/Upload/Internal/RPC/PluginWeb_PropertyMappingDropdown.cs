/*
 * Holds the state of one property-mapping dropdown. SetValue fills four fields and returns the
 * same instance so calls can be chained. It never sets AllowCustomValue, which keeps its previous
 * value, false by default.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.Internal.RPC
{
	/// <summary>
	/// Data structure for a dropdown used for custom property mapping
	/// </summary>
	internal class PluginWeb_PropertyMappingDropdown
	{
		public int PropertyMasterID;
		public string PropertyValue;
		public string SelectedValue;
		public bool AllowCustomValue;
		public List<string> Entries;

		public PluginWeb_PropertyMappingDropdown SetValue(
			int id, string propertyValue, List<string> entries, string selectedValue = null)
		{
			PropertyMasterID = id;
			PropertyValue = propertyValue;
			Entries = entries;
			SelectedValue = selectedValue;

			return this;
		}
	}
}
