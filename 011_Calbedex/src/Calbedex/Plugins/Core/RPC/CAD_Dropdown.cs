using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Provides class details about a dropdown.
	/// </summary>
	public class CAD_Dropdown
	{
		/// <summary>
		/// Gets or sets Value.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Gets or sets SelectedKey.
		/// </summary>
		public string SelectedKey { get; set; }

		/// <summary>
		/// Gets or sets OriginalKey.
		/// </summary>
		public string OriginalKey { get; set; }

		/// <summary>
		/// Gets or sets SelectedEntry.
		/// </summary>
		public CAD_DropdownEntry SelectedEntry { get; set; }

		/// <summary>
		/// Gets or sets Entries.
		/// </summary>
		public List<CAD_DropdownEntry> Entries { get; set; }
	}
}
