internal sealed class ConstantHolder : ConstantsBase
{
    /// <summary>
    /// The value is read once, when the type is first used.
    /// </summary>
    private static readonly string ConstantValue = StringTable.kjf(1874134715);
}
