/*
 * Exposes clash-test operations to the JavaScript side under the ClashServiceCommands namespace by
 * passing each call, with its arguments unchanged, to the ClashCommand given at construction,
 * which does the actual work of opening windows and reading clash tests and results.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Resources;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
///     Handles the commands from javascript to open the Clash Window
/// </summary>
internal class ClashServiceCommands(ClashCommand command, WebViewPluginBase host) : AbstractServiceCommand(host)
{
    private readonly ClashCommand _command = command;

    public override string CommandsNamespace => ClientCommandsNameSpaces.ClashServiceCommands;

    /// <summary>
    /// Static factory with the same effect as calling the constructor; nothing is cached, so each
    /// call returns a separate instance.
    /// </summary>
    public static ClashServiceCommands GetClashServiceCommands(ClashCommand command, WebViewPluginBase host)
    {
        return new ClashServiceCommands(command, host);
    }

    public void SelectClashTest()
    {
        _command.OpenClashWindowToSelectClash();
    }

    public List<ClashTests> GetClashTests()
    {
        return _command.GetClashTes();
    }

    public void OpenImportClashWindow(string clashId, string clashName)
    {
        _command.OpenClashWindowToImportClash(clashId, clashName);
    }

    public ClashTestModel GetClashTestMetaData(string clashID)
    {
        return _command.GetClashTestMetaData(clashID);
    }

    /// <summary>
    /// The start and end indexes go to the command unchecked, so any range rules are enforced
    /// there.
    /// </summary>
    public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
    {
        return _command.GetBatchClashResult(clashID, startIndex, endIndex);
    }
}
