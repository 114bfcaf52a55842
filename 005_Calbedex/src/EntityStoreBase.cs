/// <summary>
/// Abstract store that saves, loads and refreshes entities by type; each T must be a class
/// implementing IStoredEntity&lt;T&gt; with a parameterless constructor, and RefreshItem takes the
/// item by ref, so it may replace the caller's reference.
/// </summary>
internal abstract class EntityStoreBase
{
    public abstract void SaveItem<T>(IValueHolder holder) where T : class, IStoredEntity<T>, new();
    public abstract T LoadItem<T>() where T : class, IStoredEntity<T>, new();
    public abstract void RefreshItem<T>(ref T item) where T : class, IStoredEntity<T>, new();
}
