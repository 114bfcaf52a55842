/*
 * Mutable record of one request's name, category, path, payload and flags; new instances start
 * active.
 */
using OwnerInfo = DataTypeDescriptor;
internal sealed class RequestState
{
    public string Name;
    public OwnerInfo Category;
    public string Path;
    public bool IsCompleted;
    public bool IsFailed;
    public object Payload;
    public bool IsActive = true;
}
