/// <summary>
/// Specialises ValidatorBase for SheetRecord without adding or overriding any member.
/// </summary>
internal sealed class DrawingValidator : ValidatorBase<SheetRecord>
{
}
