/// <summary>
/// Adds nothing to ValidatorBase; it only fixes its type argument to PluginFileEntry.
/// </summary>
internal sealed class ResultRegistry : ValidatorBase<PluginFileEntry>
{
}
