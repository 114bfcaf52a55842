/// <summary>
/// Maps transfer objects to local models one type at a time: user groups, disciplines, submit
/// results, project records, file batches, file payloads and remote file info.
/// </summary>
internal interface IEntityMapper2 {
	UserGroupHolder MapUserGroups(UserGroupDto source);
	UserDisciplineResult MapUserDisciplines(ProjectRecord source);
	SubmitFileResult MapSubmitResult(FileUploadRequest source);
	ProjectRecord2 MapProjectRecord(ProjectFile source);
	FileBatchResponse MapFiles(ProjectRef source);
	FilePayload MapFilePayload(FileReference source);
	RemoteFileInfo MapRemoteFileInfo(RemoteFileDto source);
}
