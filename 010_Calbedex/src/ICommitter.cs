/// <summary>
/// Commits T0 values, checks them with CanCommit, and Initialize yields a T1.
/// </summary>
internal interface ICommitter<T0, T1>
{
  void Commit(T0 value);

  bool CanCommit(T0 value);

  T1 Initialize();
}
