/*
 * Share command group that hands init-data and commit requests straight to the share host. The
 * same host object is also passed to the base class, which uses it for the window commands.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

[CommandGroup]
internal class CollabShareCommands : AbstractCollabCommands
{
    private readonly ShareCommitterBase _shareHost;

    internal CollabShareCommands(ShareCommitterBase host) : base(host)
    {
        _shareHost = host;
    }

    public override string CommandsNamespace => "CollabShareCommands";

    private PluginWeb_ShareInitData GetInitData()
    {
        return _shareHost.GetShareInitData();
    }

    private PluginWeb_ShareCommitResult CommitShare()
    {
        return _shareHost.CommitShare();
    }
}
