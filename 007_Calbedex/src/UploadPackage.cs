/// <summary>
/// A model package to upload: the request that carries its content, and the category and
/// versions of the item it was built from.
/// </summary>
public sealed class UploadPackage
{
    private int category;

    private int version;

    private int originalVersion;

    public RequestData Request { get; set; }

    public void SetCategory(int value)
    {
        category = value;
    }

    public void SetVersion(int value)
    {
        version = value;
    }

    public void SetOriginalVersion(int value)
    {
        originalVersion = value;
    }
}
