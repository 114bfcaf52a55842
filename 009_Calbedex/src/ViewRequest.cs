/// <summary>
/// Request to the platform's API that is answered with a ValidationCollector.
/// </summary>
internal sealed class ViewRequest : EntityBase<ValidationCollector>
{
    public long ProjectID;
    public System.Collections.Generic.List<RequestFileRecord> Files;
}
