using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// The local file mapping behind the old local-file-mapping page: the rows of the page's table,
    /// the check that every row is filled, and the commit of the rows.
    /// </summary>
    internal interface PluginWeb_LocalFileMappingService
    {
        List<PluginWeb_LocalFileMappingData> GenerateFileManagerModel();
        bool CheckCanCommit(List<PluginWeb_LocalFileMappingData> commitFiles);
        void Commit(List<PluginWeb_LocalFileMappingData> commitFiles);
    }
}
