/// <summary>
/// Base of the platform's file records (uploaded, existing, downloadable files); the records hold
/// their own fields.
/// </summary>
internal abstract class ItemBase
{
}
