/*
 * Returned by IServiceFactory.CreateB; its base is FileOperationResult through the ResponseBase
 * alias.
 */
using ResponseBase = FileOperationResult;
internal sealed class UserProjects : ResponseBase
{
    public List<UserAccount> AccessibleProjects;
}
