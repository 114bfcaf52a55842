/// <summary>
/// Data access that returns Tracked wrappers for file data, path hashes, version lists and stored
/// items. File info lookups and contact saves return OperationResult2 instead. ReadEntry maps a key
/// and a project ID to a GuidIdentifier.
/// </summary>
public interface IDataGateway {
    Tracked<string> GetFileData(GuidIdentifier fileId);
    Tracked<string> GetHash(string path);
    Tracked<System.Collections.Generic.List<VersionedElementInfo>> ListVersions();
    Tracked<System.Collections.Generic.List<LocalFileReference>> ListStoredItems();
    OperationResult2 GetFileInfo(GuidIdentifier fileId);
    OperationResult2 SaveContact(IContactInfo contact);
    GuidIdentifier ReadEntry(string key, long projectId);
}
