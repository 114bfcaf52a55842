/// <summary>
/// Credential source that adds the current job, the previous file, a change flag and a long key.
/// </summary>
internal interface IProjectContext : ICredentialSource {
	ExportJob Current();
	LocalFileReference Previous();
	bool HasChanges();
	long Key();
}
