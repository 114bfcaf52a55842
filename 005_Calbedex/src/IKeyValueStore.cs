/// <summary>
/// Stores, loads and removes StoredValue entries addressed by string keys.
/// </summary>
internal interface IKeyValueStore
{
    void Store(string key, StoredValue value);
    StoredValue Load(string key);
    void Remove(string key);
}
