/// <summary>
/// Base of the platform's project records (project, access, folders, language, preferences,
/// response code); the records hold their own fields.
/// </summary>
internal abstract class ProjectNodeBase
{
}
