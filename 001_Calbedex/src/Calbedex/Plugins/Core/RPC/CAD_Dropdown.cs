/*
 * Carries a dropdown's shown value, its selected and original keys, the selected entry and the
 * list of entries. The setters do not sync these fields, so changing SelectedKey leaves
 * SelectedEntry and Value as they were.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
	{
		private string value;
		private string selectedKey;
		/// <summary>
		/// OriginalKey is stored independently of SelectedKey, and no setter here copies one into
		/// the other.
		/// </summary>
		private string originalKey;
		private CAD_DropdownEntry selectedEntry;
		private List<CAD_DropdownEntry> entries;
		
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
		
		public string SelectedKey
		{
			get
			{
				return this.selectedKey;
			}
			set
			{
				this.selectedKey = value;
			}
		}
		
		public string OriginalKey
		{
			get
			{
				return this.originalKey;
			}
			set
			{
				this.originalKey = value;
			}
		}
		
		public CAD_DropdownEntry SelectedEntry
		{
			get
			{
				return this.selectedEntry;
			}
			set
			{
				this.selectedEntry = value;
			}
		}
		
		public List<CAD_DropdownEntry> Entries
		{
			get
			{
				return this.entries;
			}
			set
			{
				this.entries = value;
			}
		}
    }
}
