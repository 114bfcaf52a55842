using System.Diagnostics.CodeAnalysis;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

/// <summary>
/// Class which holds information about a user group
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class PluginWeb_UserGroupInfo
{
    /// <summary>
    /// The id is turned into a string so the panel receives plain text, not the id type.
    /// </summary>
    public PluginWeb_UserGroupInfo(ModelRef userGroupInfo)
    {
        Id = userGroupInfo.Id.ToString();
        Name = userGroupInfo.Name;
    }

    public string Id { get; set; }
    public string Name { get; set; }
}
