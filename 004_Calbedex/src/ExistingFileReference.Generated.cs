/*
 * An ItemBase that holds one FileItem through a plain get/set property, without checks.
 */
#pragma warning disable
#nullable disable
internal sealed class ExistingFileReference : ItemBase
{
    private FileItem existingFile;

    public FileItem ExistingFile
    {
        get
        {
            return existingFile;
        }
        set
        {
            existingFile = value;
        }
    }
}
