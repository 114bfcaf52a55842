/// <summary>
/// Commits items of TItem, checks whether an item can be committed, and initializes a TResult.
/// </summary>
internal interface ICommitter<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TResult Initialize();
}
