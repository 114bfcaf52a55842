/*
 * Clash command group that forwards each call directly to an IClashTestService and returns the
 * service's results unchanged. A static factory builds instances from a service and a plugin host,
 * and that host goes to the service-command base. The command names do not always match the
 * service call they make, so check the body before relying on a name.
 */
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
/// Clash service commands
/// </summary>
internal class ClashServiceCommands : AbstractServiceCommand
{
    private readonly IClashTestService _command;

    internal ClashServiceCommands(IClashTestService command, PluginBase host) : base(host)
    {
        _command = command;
    }

    public static ClashServiceCommands GetClashServiceCommands(IClashTestService command, PluginBase host)
        => new ClashServiceCommands(command, host);
    public override string CommandsNamespace => "ClashServiceCommands";

    public void SelectClashTest()
    {
        // All this does is ask the service to reload its tests. It passes no test id, so no
        // specific test is chosen here.
        _command.ReloadTests();
    }


    public List<ClashTests> GetClashTests()
    {
        return _command.GetClashTests();
    }

    public void OpenImportClashWindow(string clashId, string clashName)
    {
        // Passes the id and name to RenameTest. No window is opened by this method itself.
        _command.RenameTest(clashId, clashName);
    }

    public ClashTestModel GetClashTestMetaData(string clashID)
    {
        return _command.GetClashTest(clashID);
    }

    public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
    {
        // Both indices are forwarded unchanged, so the service alone decides whether the range is
        // inclusive and how an out-of-range or reversed range is handled.
        return _command.GetClashResults(clashID, startIndex, endIndex);
    }
}
