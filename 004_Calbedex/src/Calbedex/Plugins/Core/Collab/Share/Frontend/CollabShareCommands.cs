/*
 * A share command module under "collabShareCmd" that hands init-data and commit requests to the
 * share host.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

[CollabFeature]
internal class CollabShareCommands : AbstractCollabCommands
{
    private readonly IShareHost _shareHost;

    /// <summary>
    /// The host must also be a CollabPanelBase, because the cast throws InvalidCastException
    /// otherwise.
    /// </summary>
    internal CollabShareCommands(IShareHost host) : base((CollabPanelBase)host) => _shareHost = host;

    public override string CommandsNamespace => "collabShareCmd";

    private PluginWeb_ShareInitData GetInitData() => _shareHost.GetInitData();
    private PluginWeb_ShareCommitResult CommitShare() => _shareHost.CommitShare();
}
