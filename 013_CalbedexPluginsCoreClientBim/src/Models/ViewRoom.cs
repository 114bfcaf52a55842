namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    /// <summary>
    /// A room as the plugin sees it: its name and the unique id of its element.
    /// </summary>
    public class ViewRoom
    {
        public string Name { get; set; }

        public string UniqueId { get; set; }
    }
}
