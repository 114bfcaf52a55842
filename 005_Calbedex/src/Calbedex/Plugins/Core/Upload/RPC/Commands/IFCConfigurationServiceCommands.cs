using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands;

/// <summary>
/// <remarks>
/// –PluginWeb injectable
/// –Scope: Command
/// –Derivatives: null
/// –Name for use in “switchers” and “initial definition”:
/// IFCConfigurationServiceCommands
/// </remarks>
/// </summary>
[Frontend]
internal class IFCConfigurationServiceCommands :
    CommandModule,
    ICommitHandler<string, List<string>>
{
    /// <summary>
    /// –Shared instance across a command scope (“inscope”).
    /// </summary>
    private readonly IfcConfigurationService _instance;

    /// <summary>
    /// Holds the preset service for this command scope; Initialize, CanCommit, Commit and the
    /// current-selection lookup all act on this one instance.
    /// </summary>
    internal IFCConfigurationServiceCommands(IfcConfigurationService instance)
    {
        // Stored without a null check; a missing service surfaces only when a command runs.
        this._instance = instance;
    }

    /// <summary>
    /// Derived from the class name with nameof, so a rename also renames the namespace the page
    /// calls into.
    /// </summary>
    public override string CommandsNamespace =>
        nameof(IFCConfigurationServiceCommands);

    /// <summary>
    /// <remarks>
    /// –Commit data that actually applies an API change.
    /// </remarks>
    /// </summary>
    public void Commit(string obj) =>
        this._instance.SaveIFCConfigurationChanges(obj);

    /// <summary>
    /// <remarks>
    /// –Check if it is correct to emit command call
    /// –(By example commit only if input valid).
    /// </remarks>
    /// </summary>
    public bool CanCommit(string obj) =>
        this._instance.IsSelectionNotEmpty(obj);

    /// <summary>
    /// <remarks>
    /// –Returns the data to build the initial page.
    /// </remarks>
    /// </summary>
    public List<string> Initialize() =>
        this._instance.GetIFCConfigurationPresets();

    /// <summary>
    /// <remarks>
    /// –Fetches the default selected IFC configuration preset.
    /// </remarks>
    /// </summary>
    public string GetCurrentlySelectedIFCConfig() =>
        this._instance.GetCurrentlySelectedIFCConfig();
}
