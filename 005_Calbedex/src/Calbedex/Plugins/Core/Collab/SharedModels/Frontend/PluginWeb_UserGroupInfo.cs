namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    /// <summary>
    /// The data the page receives for one team discipline.
    /// </summary>
    public class PluginWeb_UserGroupInfo
    {
        // Initialisation (strings because JSON serialiser will round long integers on precision beyond JavaScript max integer value)
        public PluginWeb_UserGroupInfo(UserGroupDto userGroupInfo)
        {
            Id = userGroupInfo.Id.ToString();
            Name = userGroupInfo.Name;
        }
        
        // Properties
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
}
