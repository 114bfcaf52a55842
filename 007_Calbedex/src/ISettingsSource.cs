/// <summary>
/// Document facts (file name, title, path, project unique ID, saved-path and modified flags) plus
/// linked-model operations by path: attach, delete, delete file, check whether loaded, and list
/// linked files.
/// </summary>
public interface ISettingsSource {
	string GetDocumentFileName();
	string GetDocumentTitle();
	string GetDocumentPath();
	string GetProjectUniqueId();
	bool HasSavedPath();
	bool IsDocumentModified();
	OperationResult2 AttachRevitLink(string path);
	OperationResult2 DeleteLinkedModel(string path);
	OperationResult2 DeleteLinkedModelFile(string path);
	bool IsLinkLoaded(string path);
	System.Collections.Generic.List<string> GetLinkedFiles(string path);
}
