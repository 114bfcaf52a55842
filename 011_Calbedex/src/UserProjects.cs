/*
 * Response that lists the user profiles of the accessible projects.
 */
using System.Collections.Generic;

internal sealed class UserProjects : aib
{
    public List<UserProfile> AccessibleProjects;
}
