/// <summary>
/// Abstract registry for self-typed mappers; ReloadService's ref parameter lets an implementation
/// replace the caller's instance.
/// </summary>
internal abstract class ServiceLocator
{
    public abstract void RegisterService<T>(ServiceDescriptor descriptor) where T : class, IEntityMapper<T>, new();

    public abstract T ResolveService<T>() where T : class, IEntityMapper<T>, new();

    public abstract void ReloadService<T>(ref T service) where T : class, IEntityMapper<T>, new();
}
