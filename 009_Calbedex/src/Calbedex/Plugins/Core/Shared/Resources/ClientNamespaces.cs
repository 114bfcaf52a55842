namespace Calbedex.Plugins.Core.Shared.Resources
{
    /// <summary>
    /// Names under which the comment and clash command groups and the comment page's service are
    /// registered with the page.
    /// </summary>
    internal static class ClientCommandsNameSpaces
    {
        public const string CommentClientService = "CommentClientService";

        public const string CommentCommands = "CommentCommands";

        public const string ClashServiceCommands = "ClashServiceCommands";
    }

    /// <summary>
    /// Names under which the collab pages' command groups are registered.
    /// </summary>
    internal static class ClientCollabNamespaces
    {
        public const string SharedFilesUI = "collabSharedModels";
    }
}
