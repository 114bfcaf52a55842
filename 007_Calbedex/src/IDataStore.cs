/// <summary>
/// Keyed store for ExportSettings that saves, loads and deletes entries by string key.
/// </summary>
internal interface IDataStore {
    void Save(string key, ExportSettings settings);
    ExportSettings Load(string key);
    void Delete(string key);
}
