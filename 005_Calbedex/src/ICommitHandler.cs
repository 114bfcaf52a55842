/// <summary>
/// Generic handler that checks and commits items and produces an initial TResult.
/// </summary>
internal interface ICommitHandler<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TResult Initialize();
}
