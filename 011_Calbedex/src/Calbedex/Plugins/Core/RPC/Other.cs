/*
 * Plain property-only carriers for level, room and site data, with no logic, so any checking of
 * values falls to the code that fills or reads them.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;

public class ViewLevel
{
    public string Name { get; set; }
    public string ExternalID { get; set; }
    /// <summary>
    /// Nullable, so a level can have no elevation at all, which stays distinct from an elevation of
    /// zero.
    /// </summary>
    public double? Elevation { get; set; }
    public string DefaultDrawingName { get; set; }
    public string DefaultDrawingExternalID { get; set; }
    public LevelUserTypeEnum UserType { get; set; }
}

public class ViewRoom
{
    public string Name { get; set; }
    public string UniqueID { get; set; }
}

public class ViewSite
{
    public int ID { get; set; }
    public string Name { get; set; }
    public List<ViewSiteApplicationTypeEnum> Applications { get; set; }
    public int AdminSiteRightsID { get; set; }

    /// <summary>
    /// Marked as not required, so data-contract serialization can accept site data that lacks a
    /// proxy URL.
    /// </summary>
    [System.Runtime.Serialization.DataMember(IsRequired = false)]
    public string ProxyUrl { get; set; }
}
}
