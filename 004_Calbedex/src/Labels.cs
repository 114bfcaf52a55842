/// <summary>
/// Holds one label string, read from the string table when the type initializes.
/// </summary>
internal sealed class Labels
{
    public static string LabelText = StringTable.Get(-1170363561);
}
