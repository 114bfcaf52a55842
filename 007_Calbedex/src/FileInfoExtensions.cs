/// <summary>
/// Converts a BimElementInfo into a FileInfoModel, putting label, size and description into
/// FileName, FolderID and GUID; null yields null.
/// </summary>
internal static class FileInfoExtensions
{
    internal static FileInfoModel ToFileInfo(this BimElementInfo info)
    {
        if (info == null)
        {
            return null;
        }
        return new FileInfoModel
        {
            FileName = info.GetLabel(),
            FolderID = info.GetSize(),
            GUID = info.GetDescription()
        };
    }
}
