/// <summary>
/// Abstract store for ISyncable types: Register binds a type to a reference slot and Resolve
/// returns an instance. Release takes the caller's variable by ref, so an implementation can reset
/// that variable.
/// </summary>
internal abstract class EntityProvider {
    public abstract void Register<T>(IReferenceSlot slot) where T : class, ISyncable<T>, new();
    public abstract T Resolve<T>() where T : class, ISyncable<T>, new();
    public abstract void Release<T>(ref T item) where T : class, ISyncable<T>, new();
}
