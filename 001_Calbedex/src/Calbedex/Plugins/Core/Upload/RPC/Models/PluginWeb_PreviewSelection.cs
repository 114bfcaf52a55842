/*
 * One selectable preview option: an ExportKind id, enabled and selected flags, and display text.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_PreviewSelection
    {
        public ExportKind Id;
        public bool IsEnabled;
        public bool Selected;
        public string DisplayText;
    }
}
