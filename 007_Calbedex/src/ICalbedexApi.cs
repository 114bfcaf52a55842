/// <summary>
/// Synchronous client for project data, where most calls are keyed by a long project ID. Its reads
/// cover identifiers, level mappings, buildings (all or by filter), site restrictions, sites,
/// capture groups, view levels, building models and checkpoints. RegisterScan records a named scan
/// with its file, kind, capture time and bounds. AllocateModel takes a name, a file list, a file
/// GUID and a replace flag. Packages upload either from a source path with metadata or from a
/// prepared package, and ReportEvent sends free text.
/// </summary>
internal interface ICalbedexApi {
	System.Collections.Generic.List<string> GetIdentifiers(long projectId, ValueBox query);
	LevelMappingItem GetLevelMapping(long projectId, string modelId);
	System.Collections.Generic.List<ProjectRecordInfo> GetBuildings(long projectId);
	LayoutOptions GetSiteRestrictions(long projectId, System.Nullable<long> siteId);
	System.Collections.Generic.List<UploadPayload> GetSites();
	void ReportEvent(string message);
	void RegisterScan(string name, long projectId, string fileName, ScanKind kind, System.DateTime capturedAt, BoundingBox bounds);
	ItemMeta GetCaptureGroup(long projectId, string groupId);
	System.Collections.Generic.List<ItemMeta> GetCaptureGroups(long projectId);
	System.Collections.Generic.List<ProjectRecordInfo> GetBuildingsByFilter(long projectId, string filter);
	System.Collections.Generic.List<TitleBlock> GetViewLevels(long projectId, System.Collections.Generic.List<Annotation> records);
	UploadBatch AllocateModel(string name, System.Collections.Generic.List<string> files, string fileGuid, long projectId, bool replace);
	WorkItemRecord GetBuildingModel(long projectId, string modelId);
	System.Collections.Generic.List<WorkItemRecord> GetBuildingModels(long projectId, string filter);
	RemoteResource UploadPackageFromSource(long projectId, FileMetadata metadata, string sourcePath);
	RemoteResource UploadPackage(long projectId, UploadPackage package);
	System.Collections.Generic.List<CheckpointInfo> GetCheckpoints(long projectId);
}
