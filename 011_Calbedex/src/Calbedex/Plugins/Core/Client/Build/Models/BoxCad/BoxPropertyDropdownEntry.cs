/*
 * Describes one dropdown choice: key, display text, details, a headline group given by number and
 * name, an id and a disabled flag.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    public class BoxPropertyDropdownEntry
    {
        public string Key { get; set; }

        public string DisplayValue { get; set; }

        public string Details { get; set; }

        public int HeadlineGroupId { get; set; }

        public string HeadlineGroupName { get; set; }

        public string Id { get; set; }

        public bool IsDisabled { get; set; }
    }
}
