internal sealed class ConstantValues
{
    /// <summary>
    /// Shared default flag value; the number is used as given.
    /// </summary>
    public static int DefaultFlags = 734003200;
}
