/// <summary>
/// Validator for uploaded files whose constructor keeps nothing, including isRequired.
/// </summary>
internal sealed class ItemValidator3 : ValidatorBase<UploadedFileBase>
{
    public ItemValidator3(bool isRequired)
    {
    }
}
