using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands;

/// <summary>
/// <remarks>
/// –PluginWeb injectable
/// –PluginWeb scope: Command
/// –Derivatives: null
/// –Name for use in “switchers” and “initial definition”:
/// PropertyMappingServiceCommands
/// </remarks>
/// </summary>
[Frontend]
internal class PropertyMappingServiceCommands : CommandModule, IPropertyMappingService
{
    /// <summary>
    /// –Shared instance across a command scope (“inscope”).
    /// </summary>
    private readonly PropertyMappingService _instance;

    /// <summary>
    /// Unlike the other modules this one implements IPropertyMappingService instead of a commit
    /// handler, so it has no CanCommit gate and the page calls CommitPropertyMapping directly. The
    /// same PropertyMappingService instance serves every call in the scope.
    /// </summary>
    internal PropertyMappingServiceCommands(PropertyMappingService instance)
    {
        // The service is kept without a null check, so a null argument fails only when a command
        // first runs.
        this._instance = instance;
    }

    /// <summary>
    /// The page finds these commands under this name, taken from the class name by nameof, so a
    /// class rename is a change to the calling contract.
    /// </summary>
    public override string CommandsNamespace =>
        nameof(PropertyMappingServiceCommands);

    /// <summary>
    /// <remarks>
    /// –Returns the files to apply property mapping to.
    /// </remarks>
    /// </summary>
    public List<PluginWeb_File> GetMappingFiles() =>
        this._instance.GetMappingFiles();

    /// <summary>
    /// <remarks>
    /// –Gets the source property options.
    /// </remarks>
    /// </summary>
    public List<KeyValueRpc_IdString> GetSourceProperties() =>
        this._instance.GetSourceProperties();

    /// <summary>
    /// <remarks>
    /// –Applies the property mapping and commits it to
    /// –the model.
    /// </remarks>
    /// </summary>
    /// <param name="propertyChanges">–The set of property changes.</param>
    /// <param name="mappings">–The mappings.</param>
    /// <param name="nameFormatIndex">–The index of the name format (for merge properties).</param>
    public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges,
        List<KeyValueRpc_IdString> mappings, int nameFormatIndex) =>
        this._instance.CommitPropertyMapping(propertyChanges, mappings.ToList(),
            nameFormatIndex);

    /// <summary>
    /// <remarks>
    /// –Gets the target properties.
    /// </remarks>
    /// </summary>
    public List<KeyValueRpc_IdString> GetTargetProperties() =>
        this._instance.GetTargetProperties();

    /// <summary>
    /// <remarks>
    /// –Gets the already saved mapping in shared parameters.
    /// </remarks>
    /// </summary>
    public List<KeyValueRpc_IdString> GetSavedMappings() =>
        this._instance.GetSavedMappings();

    /// <summary>
    /// <remarks>
    /// –Reverts a mapping to the initial state (set it to empty).
    /// </remarks>
    /// </summary>
    public bool RevertMappingToInitialState() =>
        this._instance.RevertMappingToInitialState();

    /// <summary>
    /// <remarks>
    /// –Gets the already saved mapping for user input values on the files.
    /// </remarks>
    /// </summary>
    public List<KeyValueRpc_IdString> GetSavedUserInputMappings() =>
        this._instance.GetSavedUserInputMappings();

    /// <summary>
    /// <remarks>
    /// –Gets the value of a property specified by name for
    /// –all the supplied files.
    /// </remarks>
    /// </summary>
    /// <param name="fileGuids">–The file guids.</param>
    /// <param name="propertyName">–The property name.</param>
    /// <param name="propertyId">–The property id.</param>
    public List<KeyValueStringString> GetPropertyValuesOnFiles(
        List<string> fileGuids, string propertyName, EntityId propertyId) =>
        this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
}
