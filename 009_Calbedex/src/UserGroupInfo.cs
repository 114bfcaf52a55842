using System.Collections.Generic;

internal sealed class UserGroupInfo : OperationResult
{
    public List<ModelRef> UserGroups { get; set; }
}
