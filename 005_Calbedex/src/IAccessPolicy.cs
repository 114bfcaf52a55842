/*
 * Access policy contract that exposes categories, rules and an enabled flag, and looks up a
 * numeric priority for each entity id.
 */
using System.Collections.Generic;

public interface IAccessPolicy
{
    List<IProjectDetails> GetCategories();
    int GetPriority(EntityId id);
    bool IsEnabled();
    List<IBuildingProperty> GetRules();
}
