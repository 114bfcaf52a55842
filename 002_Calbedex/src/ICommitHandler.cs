#pragma warning disable
#nullable disable

internal interface ICommitHandler<T0, T1> {
    void Commit(T0 p0);
    bool CanCommit(T0 p0);
    T1 Initialize();
}
