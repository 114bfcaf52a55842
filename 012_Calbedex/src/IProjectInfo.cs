/// <summary>
/// Project name, environment, status flags, description, owner, and permission checks with a
/// caller-supplied default.
/// </summary>
public interface IProjectInfo
{
    string GetName();
    Environment2 GetEnvironment();
    bool IsActive();
    bool IsArchived();
    bool IsReadOnly();
    bool HasPermission(PluginFeature feature, bool defaultValue);
    string GetDescription();
    string GetOwner();
}
