/// <summary>
/// Finds the record key of an entity by name within a project id.
/// </summary>
internal interface IEntityLocator
{
    RecordKey FindEntity(string name, long projectId);
}
