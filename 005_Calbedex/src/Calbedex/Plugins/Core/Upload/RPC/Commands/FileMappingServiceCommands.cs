using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands;

/// <summary>
/// <remarks>
/// –PluginWeb injectable
/// –Scope: Command
/// –Derivatives: null
/// –Name for use in “switchers” and “initial definition”:
/// FileMappingServiceCommands
/// </remarks>
/// </summary>
[Frontend]
internal class FileMappingServiceCommands :
    CommandModule,
    ICommitHandler<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
{
    /// <summary>
    /// –Shared instance across a command scope (“inscope”).
    /// </summary>
    private readonly FileMappingService _instance;

    /// <summary>
    /// The service is supplied by the caller and kept for the life of this module, so every call
    /// from the page reaches the same FileMappingService instance and sees the state earlier calls
    /// left in it.
    /// </summary>
    internal FileMappingServiceCommands(FileMappingService instance)
    {
        // Null is not checked here; a null service would only fail later, on the first command the
        // page sends.
        this._instance = instance;
    }

    /// <summary>
    /// The page addresses these commands by this name, so renaming the class changes the name the
    /// page must use; nameof keeps the two in step.
    /// </summary>
    public override string CommandsNamespace =>
        nameof(FileMappingServiceCommands);

    /// <summary>
    /// <remarks>
    /// –Returns the init data for building the page.
    /// </remarks>
    /// </summary>
    public PluginWeb_FileMappingContext Initialize() =>
        this._instance.CreateContext();

    /// <summary>
    /// <remarks>
    /// –Gets the name of the building.
    /// </remarks>
    /// </summary>
    public string GetBuildingName() =>
        this._instance.GetBuildingName();

    /// <summary>
    /// <remarks>
    /// –Fetches the file mapping options for the files, from Boxfiler.
    /// </remarks>
    /// </summary>
    public List<Core.Client.Build.Models.BoxCad.BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId) =>
        this._instance.FetchFileMappingOptionsForFiles(localNativeFileIds, folderId);

    /// <summary>
    /// <remarks>
    /// –Check if it is correct to emit command call
    /// –(By example commit only if input valid).
    /// </remarks>
    /// </summary>
    /// <param name="commitFiles">–The file mappings.</param>
    public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles) =>
        this._instance.CanCommit(commitFiles);

    /// <summary>
    /// <remarks>
    /// –Commit/save filemapping
    /// –Will update _Ifc filemapping in _Ifc structure
    /// –Revit id's will be deleted after committing.
    /// </remarks>
    /// </summary>
    /// <param name="commitFiles">–The files.</param>
    public void Commit(List<PluginWeb_FileMappingData> commitFiles) =>
        this._instance.Commit(commitFiles);
}
