/// <summary>
/// Resolves a ModelKey from a string key together with a long id.
/// </summary>
internal interface IRecordLocator
{
  ModelKey Locate(string key, long id);
}
