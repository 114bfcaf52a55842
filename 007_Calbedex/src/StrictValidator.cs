/// <summary>
/// Validator for FileRecord2 that declares nothing itself; all behaviour comes from ValidatorBase.
/// </summary>
internal sealed class StrictValidator : ValidatorBase<FileRecord2>
{
}
