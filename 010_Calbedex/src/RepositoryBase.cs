/// <summary>
/// Abstract repository that registers, creates and populates mergeable classes having parameterless
/// constructors.
/// </summary>
internal abstract class RepositoryBase
{
  public abstract void Register<T>(IValueHolder holder) where T : class, IMergeable<T>, new();

  public abstract T Create<T>() where T : class, IMergeable<T>, new();

  public abstract void Populate<T>(ref T item) where T : class, IMergeable<T>, new();
}
