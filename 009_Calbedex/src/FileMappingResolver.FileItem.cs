using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed partial class FileMappingResolver
{
    /// <summary>
    /// One local file of the mapping: the plugin data it comes from, how it matched the platform's
    /// items, and the existing items it could be appended to.
    /// </summary>
    private sealed class FileItem
    {
        private readonly Plugin_AbstractData source;
        private readonly FolderCollection<ArticleRecord> match;

        /// <summary>The existing items, one per candidate of the match.</summary>
        public readonly List<SourceDescriptor> ExistingItems;

        public FileItem(Plugin_AbstractData source, FolderCollection<ArticleRecord> match, List<SourceDescriptor> descriptors)
        {
            this.source = source;
            this.match = match;
            ExistingItems = descriptors;
        }

        /// <summary>The file's key: its native file guid.</summary>
        public string GetKey() => source.Guid;

        public Plugin_AbstractData GetSource() => source;

        /// <summary>Drawings come as project info; everything else is a model.</summary>
        public bool IsDrawing() => source is ProjectInfo;

        public FolderCollection<ArticleRecord> GetMatch() => match;
    }

    /// <summary>
    /// Matches the plugin data against the platform's records and builds its descriptors from the
    /// given users.
    /// </summary>
    private static FileItem CreateFileItem(Plugin_AbstractData data, List<ArticleRecord> records, List<ICalbedexUser> users)
    {
        FolderCollection<ArticleRecord> match = ItemLookup.Resolve(data, records);
        return new FileItem(data, match, BuildSourceDescriptors(data, match, users));
    }
}
