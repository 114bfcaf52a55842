/*
 * Download command group that reads disciplines and linked files from a download provider.
 * Failures are logged and turned into empty lists, so callers never receive a null list from here.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;

[CommandGroup]
internal class CollabDownloadCommands : AbstractCollabCommands
{
    private readonly CollabDownloadProvider _handler;

    /// <summary>
    /// The base class gets the provider's client as its window host, while the provider itself
    /// answers the data queries.
    /// </summary>
    internal CollabDownloadCommands(CollabDownloadProvider handler) : base(handler.GetClient())
    {
        _handler = handler;
    }

    public override string CommandsNamespace => "CollabDownloadCommands";

    public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
    {
        var result = _handler.GetUserGroups();

        // A false flag marks a failed lookup. Its Label is logged with no exception attached, and
        // the line below then returns a new empty list instead of the value.
        if (!result.ReadFlag())
            Logger.LogError(result.Label, null);

        return result.ReadFlag() ? result.GetValue() : new List<PluginWeb_UserGroupInfo>();
    }

    public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
    {
        var result = _handler.GetLinkedFiles();

        // Same failure handling as for disciplines: log the Label, then hand back an empty list.
        if (!result.ReadFlag())
            Logger.LogError(result.Label, null);

        return result.ReadFlag() ? result.GetValue() : new List<PluginWeb_LinkedFile>();
    }
}
