/*
 * Saves, loads and deletes ExportSettings documents, aliased as StoredDocument, by string key.
 */
using StoredDocument = ExportSettings;
internal interface IDocumentStore
{
    void SaveDocument(string key, StoredDocument document);
    StoredDocument LoadDocument(string key);
    void DeleteDocument(string key);
}
