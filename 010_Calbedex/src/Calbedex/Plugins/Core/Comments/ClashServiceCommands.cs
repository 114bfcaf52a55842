/*
 * Forwards clash-test requests to an IClashTestService. Each method makes one service call, passes
 * its arguments through unchanged and returns the result as is, with no error handling. The window
 * host is used only by the base class.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

internal class ClashServiceCommands : AbstractServiceCommand
{
    private readonly IClashTestService _command;

    internal ClashServiceCommands(IClashTestService command, IWindowHost host)
        : base(host)
    {
        _command = command;
    }

    public static ClashServiceCommands GetClashServiceCommands(IClashTestService command, IWindowHost host)
    {
        return new ClashServiceCommands(command, host);
    }

    public override string CommandsNamespace => "Calbedex.Comments.ClashCommands";

    /// <summary>
    /// This only asks the service to refresh its clash tests; it selects nothing.
    /// </summary>
    public void SelectClashTest()
    {
        _command.RefreshClashTests();
    }

    public List<ClashTests> GetClashTests()
    {
        var clashTestList = _command.GetClashTests();
        return clashTestList;
    }

    /// <summary>
    /// Both values go to RenameClashTest; no window is opened here.
    /// </summary>
    public void OpenImportClashWindow(string clashId, string clashName)
    {
        _command.RenameClashTest(clashId, clashName);
    }

    public ClashTestModel GetClashTestMetaData(string clashID)
    {
        return _command.GetClashTest(clashID);
    }

    /// <summary>
    /// The index range is passed through without any bounds check.
    /// </summary>
    public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
    {
        return _command.GetClashResults(clashID, startIndex, endIndex);
    }
}
