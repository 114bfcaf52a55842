/// <summary>
/// A validator over IfcUploadContext that adds no members to ValidatorBase.
/// </summary>
internal sealed class ItemValidator2 : ValidatorBase<IfcUploadContext>
{
}
