/// <summary>
/// A self-typed contract for objects that attach to and detach from an EntityProvider.
/// </summary>
internal interface ISyncable<T> where T : class, ISyncable<T>, new() {
    void Attach(EntityProvider provider);
    void Detach(EntityProvider provider);
}
