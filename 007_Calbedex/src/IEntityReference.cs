/// <summary>
/// Identifies an entity by its document GUID, name and file name.
/// </summary>
internal interface IEntityReference { GuidIdentifier Document(); string Name(); string FileName(); }
