/// <summary>
/// A FileOperationResult that also carries a UserAccount in its settable Project property.
/// </summary>
internal sealed class ProjectHolder : FileOperationResult
{
    public UserAccount Project { get; set; }
}
