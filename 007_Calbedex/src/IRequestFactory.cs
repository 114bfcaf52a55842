/// <summary>
/// Issues requests for user groups, disciplines, file data, file lists, file info and project
/// records, mostly wrapped in Tracked. SubmitFile sends a file with its name, folder, title,
/// description and version, and returns a ValidationResult2 directly.
/// </summary>
internal interface IRequestFactory {
	Tracked<UserGroupHolder> GetUserGroups();
	Tracked<UserDisciplineResult> GetUserDisciplines();
	Tracked<string> GetFileData(GuidIdentifier fileId);
	Tracked<System.Collections.Generic.List<EntryRequest>> GetFiles();
	Tracked<RemoteFileInfo> GetFileInfo(GuidIdentifier fileId);
	ValidationResult2 SubmitFile(GuidIdentifier fileId, string fileName, long folderId, string title, string description, string version);
	Tracked<ProjectRecord2> GetProjectRecord(GuidIdentifier fileId, string fileName, long projectId);
}
