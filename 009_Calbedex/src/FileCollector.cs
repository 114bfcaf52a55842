/*
 * Converts project files and data file items into PluginWeb_File objects, and sets each file's
 * mapping state from a FolderCollection match. CollectFiles passes the configSnapshot given at
 * construction to both conversions. ResolveFileMapping marks the file AutoMapped, Unresolved or
 * New, and has the mapper either apply the matched data or reset the file's properties.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed partial class FileCollector
{
    private readonly ConfigSnapshot configSnapshot;

    private readonly UploadConfiguration uploadConfiguration;

    public FileCollector(ConfigSnapshot configSnapshot, UploadConfiguration uploadConfiguration)
    {
        this.configSnapshot = configSnapshot;
        this.uploadConfiguration = uploadConfiguration;
    }

    /// <summary>
    /// Every list argument must be non-null because Count is read; an empty list skips its
    /// conversion, so two empty lists give an empty result.
    /// </summary>
    public List<PluginWeb_File> CollectFiles(List<ProjectInfo> files, List<PluginConfig> dataFileItems, IHostServices validatedParameters, List<RecordSummary> folders, List<ProjectInfoRecord> fileStateResults)
    {
        var failedDataFileItemConversions = new List<PluginWeb_File>();

        if (files.Count > 0)
        {
            var failed = ConvertFiles(files, validatedParameters, this.configSnapshot, folders);
            failedDataFileItemConversions.AddRange(failed);
        }

        if (dataFileItems.Count > 0)
        {
            var failed = ConvertDataFileItems(dataFileItems, validatedParameters, this.configSnapshot, fileStateResults);
            failedDataFileItemConversions.AddRange(failed);
        }

        // Every converted file is returned, drawings first.
        return failedDataFileItemConversions;
    }

    /// <summary>
    /// Resolves the file mapping state.
    /// </summary>
    /// <typeparam name="TSourceData">The type of the source data.</typeparam>
    /// <typeparam name="TBimData">The type of the bim data.</typeparam>
    /// <param name="file">The file.</param>
    /// <param name="mapper">The mapper that applies the resolved data to the file.</param>
    /// <param name="match">The collection that provides the mapping state.</param>
    /// <param name="validatedParameters">The host services.</param>
    /// <param name="folderGuid">The folder identifier.</param>
    /// <returns>The resolved user for auto-mapped files, otherwise null.</returns>
    private static ICalbedexUser ResolveFileMapping<TSourceData, TBimData>(PluginWeb_File file, FileUploadMapper<TSourceData, TBimData> mapper, FolderCollection<TBimData> match, IHostServices validatedParameters, System.Nullable<Identifier2> folderGuid) where TBimData : ArticleRecord
    {
        // Login state is read once, up front, and passed to ResetProperties in the Unresolved and
        // New branches.
        var isLoggedInToCalbedex = StoreProvider.IsLoggedIn();
        var resolved = match.GetStatus();

        switch (resolved)
        {
            case MappingStatus.AutoMapped:
                {
                    file.FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.AutoMapped;
                    // Metadata is applied from the selected match even for facility projects,
                    // which then break out and return null with no user lookup and no source
                    // applied.
                    mapper.ApplyMetadata(file, match.GetSelected());

                    if (!StoreProvider.IsFacilityProject())
                    {
                        // When the host services are null, the lookup receives null types.
                        var user = ItemLookup.FindItem(match.GetSelected(), file.NativeFileGuid, validatedParameters?.GetTypes());
                        mapper.ApplySource(file, user, validatedParameters, folderGuid);
                        return user;
                    }

                    break;
                }
            case MappingStatus.Unresolved:
                {
                    file.FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.Unresolved;

                    mapper.ResetProperties(file, validatedParameters, isLoggedInToCalbedex);

                    break;
                }
            // Any status other than AutoMapped or Unresolved is treated as a new file.
            default:
                {
                    file.FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New;

                    mapper.ResetProperties(file, validatedParameters, isLoggedInToCalbedex);
                    break;
                }
        }

        // Reached by facility-project auto-maps and by every Unresolved or New file.
        return null;
    }
}
