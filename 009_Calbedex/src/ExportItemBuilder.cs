using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Groups the upload's packages by model entry for UploadExporter (007's ElementBuilder).
/// </summary>
internal static class ExportItemBuilder
{
    /// <summary>
    /// One group per model entry. A package belongs to the entry when its document name or caption
    /// is the entry guid; the package named by the guid itself is the model's (the group's owner),
    /// the rest are the entry's drawings.
    /// </summary>
    public static List<ItemGroup2> Build(UploadContext context, List<ExportPackage> packages)
    {
        List<ItemGroup2> groups = new List<ItemGroup2>();
        foreach (PluginFileEntry entry in context.Entries)
        {
            List<ExportPackage> matching = packages.Where(p => p.DocumentName == entry.Guid || p.Caption == entry.Guid).ToList();
            PluginWebFileModel model = context.Result.Items.FirstOrDefault(m => m.GetNativeFileGuid() == entry.Guid);
            ExportPackage modelPackage = matching.FirstOrDefault(p => p.DocumentName == entry.Guid);
            // The owner is made only when both the model file and its package are there.
            ThemedView owner = model != null && modelPackage != null ? new ThemedView(model, modelPackage, entry.GetBuildingModelExternalId()) : null;
            List<ExportDialog> items = new List<ExportDialog>();
            foreach (ExportPackage package in matching.Where(p => p.DocumentName != entry.Guid))
            {
                // Every other package must be one of the drawings, otherwise the whole build throws.
                PluginFileUpload upload = context.Grouping.Items.FirstOrDefault(u => u.GetNativeFileGuid() == package.DocumentName)
                    ?? throw new KeyNotFoundException(package.DocumentName);
                items.Add(new ExportDialog(upload, package, entry.Guid, entry.GetBuildingModelExternalId()));
            }
            groups.Add(new ItemGroup2(entry.Guid, owner, items));
        }
        return groups;
    }
}
