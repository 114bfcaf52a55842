/*
 * A data record holding a project ID, a building base ID and a list of building models.
 */
using System.Collections.Generic;

internal sealed class ProjectRecord2 : EntityBase<ValidationReport>
{
    #region Properties
    public long ProjectID { get; set; }

    public List<BuildingModel> Files { get; set; }

    public long BuildingBaseID { get; set; }
    #endregion Properties
}//ProjectRecord2
