namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// Names the upload window's command groups register under: the groups' namespace followed by
    /// the group's class name (the groups that need no name of their own register under the bare
    /// namespace).
    /// </summary>
    internal static class GlobalCmd
    {
        public const string Prefix_ServiceCommands = "Calbedex.Plugins.Core.Upload.RPC.Commands.";
    }
}
