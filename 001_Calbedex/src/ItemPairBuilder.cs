/*
 * Groups export packages under each model element into ItemBundles. A package belongs to an
 * element when its ProjectId or its Author equals the element's guid. A package whose ProjectId is
 * the element's own guid pairs with that element's upload to form a RoomLevelMappingCommand. The
 * remaining packages, matched through Author, each become a ProjectExporter3 bound to the sheet
 * whose native guid equals the package ProjectId.
 */
using System.Collections.Generic;
using System.Linq;

internal static class ItemPairBuilder
{
    public static List<ItemBundle> BuildPairs(ProjectDataModel model, List<ExportPackage> packages)
    {
        var bundles = new List<ItemBundle>();

        foreach (FileUploadItem item in model.ModelElements)
        {
            string itemGuid = item.Guid;
            var matchingPackages = packages.Where(package => package.ProjectId == itemGuid || package.Author == itemGuid).ToList();
            var command = FindCommand(model.ModelData.Uploads, matchingPackages, itemGuid);
            var fileName = AppUtilities.BuildFileName(item.GetFilePath(), StringResolver.Resolve(539621799));
            var exporters = BuildExporters(model.DrawingData.Sheets, matchingPackages, itemGuid, fileName);
            bundles.Add(new ItemBundle(itemGuid, command, exporters));
        }

        return bundles;
    }

    private static List<ProjectExporter3> BuildExporters(List<SheetRecord> sheets, List<ExportPackage> packages, string itemGuid, string fileName)
    {
        var exporters = new List<ProjectExporter3>();

        // Only packages matched through Author reach this point, since those with ProjectId equal
        // to the item guid are excluded.
        foreach (var package in packages.Where(p => p.ProjectId != itemGuid).ToList())
        {
            var sheet = sheets.FirstOrDefault(s => s.GetNativeFileGuid() == package.ProjectId);
            if (sheet == null)
            {
                // Every Author-matched package must have a sheet; one missing sheet aborts the
                // whole BuildPairs call.
                throw new MappingException(StringResolver.Resolve(539621783));
            }
            exporters.Add(new ProjectExporter3(sheet, package, fileName));
        }

        return exporters;
    }

    private static RoomLevelMappingCommand FindCommand(List<WebFileUpload> uploads, List<ExportPackage> packages, string itemGuid)
    {
        var upload = uploads.FirstOrDefault(u => u.GetNativeFileGuid() == itemGuid);
        var package = packages.FirstOrDefault(p => p.ProjectId == itemGuid);

        // The command is null unless both an upload and a package carry the item's guid.
        if (upload != null && package != null)
        {
            return new RoomLevelMappingCommand(upload, package);
        }
        return null;
    }
}
