using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands;

/// <summary>
/// <remarks>
/// –PluginWeb injectable
/// –Scope: Command
/// –Derivatives: null
/// –Name for use in “switchers” and “initial definition”:
/// LevelCreationServiceCommands
/// </remarks>
/// </summary>
[Frontend]
internal class LevelCreationServiceCommands :
    CommandModule,
    ICommitHandler<List<PluginWeb_LevelCreation>,
        List<PluginWeb_LevelCreation>>
{
    /// <summary>
    /// –Shared instance across a command scope (“inscope”).
    /// </summary>
    private readonly LevelCreationService _instance;

    /// <summary>
    /// One LevelCreationService serves every call in this scope, so a revert, a commit and a later
    /// Initialize all see the same level state.
    /// </summary>
    internal LevelCreationServiceCommands(LevelCreationService instance)
    {
        // No null check is made here, so a null service fails only on the first call.
        this._instance = instance;
    }

    /// <summary>
    /// The page routes level creation calls by this string, which follows the class name through
    /// nameof; renaming the class breaks calls that still use the old name.
    /// </summary>
    public override string CommandsNamespace =>
        nameof(LevelCreationServiceCommands);

    /// <summary>
    /// <remarks>
    /// –Performs commit logic with the given input.
    /// </remarks>
    /// </summary>
    /// <param name="obj">–The data to commit.</param>
    public void Commit(List<PluginWeb_LevelCreation> obj) =>
        this._instance.SaveLevelCreationChanges(obj);

    /// <summary>
    /// <remarks>
    /// –Based on UploadProject.LevelCreation -> Levels
    /// </remarks>
    /// </summary>
    public bool RevertLevelCreationToLastUploadedState() =>
        this._instance.RevertLevelCreationToLastUploadedState();

    /// <summary>
    /// <remarks>
    /// –Check if it is correct to emit command call
    /// –(By example commit only if input valid).
    /// </remarks>
    /// </summary>
    /// <param name="obj">–The data to check committability of.</param>
    public bool CanCommit(List<PluginWeb_LevelCreation> obj) =>
        this._instance.IsCommitable(obj);

    /// <summary>
    /// <remarks>
    /// –Returns the data to build the initial page.
    /// </remarks>
    /// </summary>
    public List<PluginWeb_LevelCreation> Initialize() =>
        this._instance.GetLevelCreationForSaveStructure();
}
