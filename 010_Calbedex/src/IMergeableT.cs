/// <summary>
/// T must be a reference type with a public parameterless constructor that itself implements
/// IMergeable&lt;T&gt;.
/// </summary>
internal interface IMergeable<T> where T : class, IMergeable<T>, new()
{
    void Merge(RepositoryBase source);

    void Combine(RepositoryBase source);
}
