/*
 * A user's name, role, admin flag, settings pairs and DrawingKind list, on top of a project
 * reference.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IUserContext : IProjectReference
{
    string GetUserName();
    List<DrawingKind> GetProjects();
    PropertyDataType GetRole();
    bool IsAdmin();
    List<KeyValueStringString> GetSettings();
}
