/// <summary>
/// State a StateHolder keeps: the plugin version gate's verdicts and the start and end of a task.
/// </summary>
internal enum StateKind
{
    NotStarted,
    Supported,
    UpdateRecommended,
    Unsupported,
    Unavailable,
    Done
}
