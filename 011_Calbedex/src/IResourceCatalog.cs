/*
 * Resource lookups that return wrapped results for root items, assets, file paths, entries and
 * files, plus starting an import from an identity, a long and four strings.
 */
using System.Collections.Generic;

internal interface IResourceCatalog
{
    bmq<bsx> GetRootItems();

    bmq<arr> GetAssets();

    bmq<string> GetFilePath(azz p0);

    bmq<List<bkl>> GetEntries();

    bmq<FileDownloadInfo> GetFile(azz p0);

    bab StartImport(azz p0, string p1, long p2, string p3, string p4, string p5);

    bmq<bzu> GetHandle(azz p0, string p1, long p2);
}
