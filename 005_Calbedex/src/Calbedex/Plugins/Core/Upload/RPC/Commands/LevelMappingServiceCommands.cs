using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands;

/// <summary>
/// <remarks>
/// –PluginWeb injectable
/// –Scope: Command
/// –Derivatives: null
/// –Name for use in “switchers” and “initial definition”:
/// LevelMappingServiceCommands
/// </remarks>
/// </summary>
[Frontend]
internal class LevelMappingServiceCommands :
    CommandModule,
    ICommitHandler<List<PluginWeb_LevelMapping>,
        List<PluginWeb_LevelMapping>>
{
    /// <summary>
    /// –Shared instance across a command scope (“inscope”).
    /// </summary>
    private readonly LevelMappingService _instance;

    /// <summary>
    /// The mapping service is shared across the scope, so a revert to the last uploaded state
    /// changes what a later Initialize returns.
    /// </summary>
    internal LevelMappingServiceCommands(LevelMappingService instance)
    {
        // Stored as given; nothing checks for null before the first command uses it.
        this._instance = instance;
    }

    /// <summary>
    /// Commands are reached under this name; it is tied to the class name by nameof, so renaming
    /// the class changes the route the page must call.
    /// </summary>
    public override string CommandsNamespace =>
        nameof(LevelMappingServiceCommands);

    /// <summary>
    /// <remarks>
    /// –Save LevelMapping changes done in UI
    /// </remarks>
    /// </summary>
    public void Commit(List<PluginWeb_LevelMapping> obj) =>
        this._instance.CommitLevelMapping(obj);

    /// <summary>
    /// <remarks>
    /// –Based on UploadProject.LevelMapping
    /// </remarks>
    /// </summary>
    public bool RevertLevelMappingToLastUploadedState() =>
        this._instance.RevertLevelMappingToLastUploadedState();

    /// <summary>
    /// <remarks>
    /// –Check if it is correct to emit command call
    /// –(By example commit only if input valid).
    /// </remarks>
    /// </summary>
    /// <param name="obj">–The data to check  committability of.</param>
    public bool CanCommit(List<PluginWeb_LevelMapping> obj) =>
        this._instance.IsCommitable(obj);

    /// <summary>
    /// <remarks>
    /// –Returns the data to build the initial page.
    /// </remarks>
    /// </summary>
    public List<PluginWeb_LevelMapping> Initialize() =>
        this._instance.GetLevelMappingContext();
}
