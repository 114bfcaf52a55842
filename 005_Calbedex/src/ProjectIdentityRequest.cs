using System.Collections.Generic;

internal sealed class ProjectIdentityRequest : EntityBase<LocalizationResource>
{
    public long ProjectID;
}
