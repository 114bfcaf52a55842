using System.Collections.Generic;
using System.Linq;

internal sealed class ObjectAccessFilter : ValidatorBase<AccessItem>
{
    #region HelperFunctions

    static bool IsArchitectFromRoles(List<ApplicationInfo> roles)
    {
        var allowedRoles = new List<ApplicationInfo>()
        {
            ApplicationInfo.Architect,
            ApplicationInfo.AssistantArchitect,
            ApplicationInfo.ChiefArchitect
        };

        // More than one entry maps to Unknown; an empty list yields the
        // default value, which then has to pass the Unknown check.
        var role = roles.Count > 1 ? ApplicationInfo.Unknown : roles.SingleOrDefault();

        // A user counts as architect only with exactly one role that is one of the three architect
        // roles.
        return role != ApplicationInfo.Unknown && allowedRoles.Contains(role);
    }

    static bool AccessRightPermittedClassification(ModuleKind accClassi, List<ModuleKind> modelList)
    {
        return modelList.Contains(accClassi);
    }
    #endregion
}
