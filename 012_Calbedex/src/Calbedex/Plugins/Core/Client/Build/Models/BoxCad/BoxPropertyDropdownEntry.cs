/*
 * Describes one dropdown option: its key and id, display text, a disabled flag, details, and the
 * headline group (id and name) it belongs to.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
	public class BoxPropertyDropdownEntry
	{
		public string Key { get; set; }

		public string DisplayValue { get; set; }

		public bool IsDisabled { get; set; }

		public string Details { get; set; }

		public int HeadlineGroupId { get; set; }

		public string HeadlineGroupName { get; set; }

		public string Id { get; set; }
	}
}
