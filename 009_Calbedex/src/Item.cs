/// <summary>
/// A service entry that the generated clients return: where the service answers.
/// </summary>
internal sealed class Item
{
    public string ServiceBaseUrl { get; set; }
}
