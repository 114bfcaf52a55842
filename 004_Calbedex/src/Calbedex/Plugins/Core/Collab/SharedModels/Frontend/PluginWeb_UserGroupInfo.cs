/*
 * Copies a user group's id, as a string, and its name into settable properties.
 */
namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

public class PluginWeb_UserGroupInfo
{ 
    public PluginWeb_UserGroupInfo(IUserGroup userGroupInfo)
    {
        Id = userGroupInfo.Id.ToString();
        Name = userGroupInfo.Name;
    }

    public string Id { get; set; }
    public string Name { get; set; }
}
