/// <summary>
/// Resource class holding one private key string, looked up when the type is initialized.
/// </summary>
internal sealed class UploadConstants : ResourceBase
{
    private static readonly string Key = ResourceStringLoader.LookupString(1372517302);
}
