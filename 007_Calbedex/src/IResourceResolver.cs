/// <summary>
/// Resolves a string key within a project ID to a GuidIdentifier.
/// </summary>
internal interface IResourceResolver { GuidIdentifier Resolve(string key, long projectId); }
