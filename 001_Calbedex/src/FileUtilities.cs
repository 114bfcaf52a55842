/*
 * File name helpers, a hash helper, thin conversions between DocumentKind and AssetTypeEnum lists
 * through AssetTypeExtensions, and HasMatchingFile. HasMatchingFile decides whether a model is
 * referenced by any uploaded file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileUtilities
{
    /// <summary>
    /// A null separator returns the name whole. Otherwise it returns the index-th element of the
    /// sequence from LabelFormatter.BuildPairs. ElementAt throws ArgumentOutOfRangeException when
    /// the index is past the end.
    /// </summary>
    public static string GetNameSegment(string name, string separator, int index)
    {
        if (separator == null)
        {
            return name;
        }

        return LabelFormatter.BuildPairs(name, separator).ElementAt(index);
    }

    public static string GetBaseName(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    /// <summary>
    /// Scans the given files, or the controller's files when the list is null, and returns true at
    /// the first match. Model and IFC files are skipped. A View file matches when the model's
    /// native GUID list contains the file's NativeFileGuid. For any other file, the report element
    /// for its native GUID must hold a data item with the file's entry id whose Description equals
    /// the model's Guid.
    /// </summary>
    public static bool HasMatchingFile(ComponentModel2 model, UploadController controller, ValidationReport report, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files ?? controller.Files)
        {
            var fileMatcher = new FileGuidMatcher { File = file };
            var guidMatcher = new GuidMatcher();

            if (fileMatcher.File.FileAssetType == DocumentKind.Model || fileMatcher.File.FileAssetType == DocumentKind.IFC)
            {
                continue;
            }

            if (fileMatcher.File.FileAssetType == DocumentKind.View && model.NativeFileGuids.Exists(fileMatcher.MatchesNativeGuid))
            {
                return true;
            }

            guidMatcher.ExpectedGuid = CadProgramProperty.GetEntryId(fileMatcher.File);
            if (guidMatcher.ExpectedGuid != null)
            {
                // A missing report element yields null through ?., so the file is passed over
                // instead of throwing.
                PluginData data = report.FindElement(fileMatcher.File.NativeFileGuid)?.GetDataItems().Find(guidMatcher.MatchesGuid);
                if (data != null && data.Description == model.Guid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static int GetStableHash(string value)
    {
        // Offsets the string's own hash code by a constant; a null value throws
        // NullReferenceException.
        return 1653244495 + value.GetHashCode();
    }

    public static List<AssetTypeEnum> ToCadAssetTypes(List<DocumentKind> kinds)
    {
        return AssetTypeExtensions.ToAssetTypes(kinds);
    }

    public static List<DocumentKind> ToAssetTypes(List<AssetTypeEnum> assetTypes)
    {
        return AssetTypeExtensions.ToAssetKinds(assetTypes);
    }

    public static bool ContainsAssetType(List<AssetTypeEnum> assetTypes, DocumentKind kind)
    {
        return AssetTypeExtensions.ContainsMatchingType(assetTypes, kind);
    }

    private sealed class GuidMatcher
    {
        public string ExpectedGuid;

        internal bool MatchesGuid(PluginData data)
        {
            return data.Guid == ExpectedGuid;
        }
    }

    private sealed class FileGuidMatcher
    {
        public PluginWeb_File File;

        internal bool MatchesNativeGuid(string guid)
        {
            return guid == File.NativeFileGuid;
        }
    }
}
