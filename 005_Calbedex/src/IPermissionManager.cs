/*
 * Assigns one or many roles to a subject and checks whether a permission string is allowed.
 */
using System.Collections.Generic;

internal interface IPermissionManager
{
    void AssignRole(PermissionSubject subject, string role);
    void AssignRoles(PermissionSubject subject, IEnumerable<string> roles);
    bool IsAllowed(string permission);
}
