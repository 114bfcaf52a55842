/// <summary>
/// Exposes a task's status as a result holder.
/// </summary>
internal interface ITaskHandleProvider
{
    IResultHolder GetStatus();
}
