/// <summary>
/// Text fields for a model, with an active flag that starts true.
/// </summary>
internal sealed class ModelTextSettings
{
    internal string? Label;
    internal string? Summary;
    internal string? Source;
    internal bool IsActive = true;
}
