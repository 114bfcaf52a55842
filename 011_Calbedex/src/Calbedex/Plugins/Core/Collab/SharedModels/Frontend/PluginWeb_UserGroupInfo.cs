using Calbedex.Plugins.Core.Collab.Download.Models;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    /// <summary>
    /// Represents user group information for the Collab web client.
    /// This class contains the properties that are JSON serialized and sent to the front end.
    /// </summary>
    /// <remarks>
    /// DO NOT RENAME OR MODIFY THESE PROPERTIES UNLESS YOU ARE CHANGING THE WEB CLIENT AS WELL.
    /// </remarks>
    public class PluginWeb_UserGroupInfo
    {
        /// <summary>
        /// Both fields are strings so the frontend gets the id as text whatever its source type.
        /// </summary>
        private string _id;
        private string _name;

        /// <summary>
        /// Constructor for PluginWeb_UserGroupInfo.
        /// </summary>
        /// <param name="userGroupInfo">The user group information to be transformed into frontend format.</param>
        public PluginWeb_UserGroupInfo(CollabUserGroupInfo userGroupInfo)
        {
            // The id is converted with ToString here, so the client always gets text; a null
            // source object throws.
            Id = userGroupInfo.Id.ToString();
            Name = userGroupInfo.Name;
        }

        /// <summary>
        /// Gets or sets the unique identifier of the user group.
        /// </summary>
        public string Id { get => _id; set => _id = value; }

        /// <summary>
        /// Gets or sets the name of the user group.
        /// </summary>
        public string Name { get => _name; set => _name = value; }
    }
}
