/// <summary>
/// CanCommit is meant to be checked before Commit with the same value. Initialize produces the
/// starting result.
/// </summary>
internal interface ICommitter<TValue, TResult>
{
    void Commit(TValue value);
    bool CanCommit(TValue value);
    TResult Initialize();
}
