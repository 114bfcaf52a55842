/*
 * Holds a box property's dropdown state: its current value, the selected and original keys, the
 * chosen entry, and every available entry.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
	public class BoxPropertyDropdown
	{
		public string Value { get; set; }

		public string SelectedKey { get; set; }

		public string OriginalKey { get; set; }

		public BoxPropertyDropdownEntry SelectedEntry { get; set; }

		public List<BoxPropertyDropdownEntry> Entries { get; set; }
	}
}
