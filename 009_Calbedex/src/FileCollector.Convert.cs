using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class FileCollector
{
    /// <summary>
    /// One upload file per drawing selection, matched against the existing records.
    /// </summary>
    private static List<PluginWeb_File> ConvertFiles(List<ProjectInfo> files, IHostServices hostServices, ConfigSnapshot snapshot, List<RecordSummary> records)
    {
        return Convert(files, new UploadFileMapper(), records, hostServices, snapshot);
    }

    /// <summary>
    /// One upload file per model, matched against the existing records; with IFC export on, each
    /// is followed by its IFC file (as 002's PluginFileBuilder does).
    /// </summary>
    private List<PluginWeb_File> ConvertDataFileItems(List<PluginConfig> items, IHostServices hostServices, ConfigSnapshot snapshot, List<ProjectInfoRecord> records)
    {
        List<PluginWeb_File> files = Convert(items, new PluginFileMapper2(), records, hostServices, snapshot);
        if (ConfigCache.GetBool(Calbedex.Plugins.Core.Config.PluginConfigKey.EnableIFCExport))
        {
            PluginFileMapper ifcMapper = new PluginFileMapper();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                PluginWeb_File ifcFile = ifcMapper.CreateFile(items[i]);
                ifcMapper.ApplyConfiguration(files[i], uploadConfiguration);
                ifcFile.ParentGuid = files[i].NativeFileGuid;
                files.Insert(i + 1, ifcFile);
            }
        }
        return files;
    }

    /// <summary>
    /// The folder of each file is the one the snapshot holds for its guid, or none.
    /// </summary>
    private static List<PluginWeb_File> Convert<TSourceData, TBimData>(List<TSourceData> items, FileUploadMapper<TSourceData, TBimData> mapper, List<TBimData> records, IHostServices hostServices, ConfigSnapshot snapshot)
        where TSourceData : Plugin_AbstractData
        where TBimData : ArticleRecord
    {
        List<PluginWeb_File> result = new List<PluginWeb_File>();
        foreach (TSourceData item in items)
        {
            PluginWeb_File file = mapper.CreateFile(item);
            Identifier2? folderId = null;
            snapshot?.GetEntries()?.TryGetValue(item.Guid, out folderId);
            ResolveFileMapping(file, mapper, ItemLookup.Resolve(item, records ?? new List<TBimData>()), hostServices, folderId);
            result.Add(file);
        }
        return result;
    }
}
