/*
 * Lists user projects and mapping groups, and finds a project's index from its id.
 */
using BuildingModelId = Identifier2;
using System.Collections.Generic;

public interface IProjectSource
{
    List<IUserContext> GetProjects();
    int GetProjectIndex(BuildingModelId id);
    bool HasProjects();
    List<IMappingSelection> GetGroups();
}
