/// <summary>
/// Supplies an UploadRequest as the source through a single method.
/// </summary>
internal interface ISourceProvider
{
    UploadRequest GetSource();
}
