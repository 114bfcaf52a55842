/*
 * Holds one project's identity, rights and display flags, first filled from a ProjectBase or a
 * PluginProjectSetting and then updated by one of two Apply methods. ApplyProjectSetting sets a
 * ProjectId and clears ItemId, while ApplyProductItem sets ItemId and clears ProjectId. CadRights
 * is merged in the first path but reset in the second, and ProductTypes decides the results of the
 * access checks.
 */
using Calbedex.Plugins.Core.RPC;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class represents Calbedex project model, which is a simple wrapper for PluginProjectSetting model
/// </summary>
internal sealed class ProjectState : ProjectBase
{
    private bool isFavorited;
    private string photoUrl;
    private bool isBlocked;
    private BoxLevelEnum boxLevel;
    private FieldLevelEnum fieldLevel;
    private bool hasFolderAccess;
    private string summary;
    private bool mfaRequired;
    private bool isArchived;

    /// <summary>
    /// Copies identity and roles from the source and starts with Upload as the only CAD right.
    /// </summary>
    public ProjectState(ProjectBase source)
    {
        SiteId = source.SiteId;
        Name = source.Name;
        ProductTypes = source.ProductTypes;
        SiteRightId = source.SiteRightId;
        Roles = source.Roles;
        CadRights = new List<CADModulesEnum>()
        {
            CADModulesEnum.Upload
        };
    }

    /// <summary>
    /// A null SiteRightID or SiteID becomes 0; CadRights and ProductTypes are not set by this
    /// constructor.
    /// </summary>
    public ProjectState(PluginProjectSetting project)
    {
        Name = project.ProjectName;
        SiteRightId = project.SiteRightID.GetValueOrDefault();
        SiteId = project.SiteID.GetValueOrDefault();
    }

    public EntityId? ProjectId { get; set; }
    public string ItemId { get; set; }
    public List<CADModulesEnum> CadRights { get; set; }

    public bool GetIsFavorited() { return isFavorited; }
    public void SetIsFavorited(bool value) { isFavorited = value; }

    public string GetPhotoUrl() { return photoUrl; }
    public void SetPhotoUrl(string value) { photoUrl = value; }

    public bool GetIsBlocked() { return isBlocked; }
    public void SetIsBlocked(bool value) { isBlocked = value; }

    public BoxLevelEnum GetBoxLevel() { return boxLevel; }
    public void SetBoxLevel(BoxLevelEnum value) { boxLevel = value; }

    public FieldLevelEnum GetFieldLevel() { return fieldLevel; }
    public void SetFieldLevel(FieldLevelEnum value) { fieldLevel = value; }

    public bool GetHasFolderAccess() { return hasFolderAccess; }
    public void SetHasFolderAccess(bool value) { hasFolderAccess = value; }

    public string GetSummary() { return summary; }
    public void SetSummary(string value) { summary = value; }

    public bool GetMfaRequired() { return mfaRequired; }
    public void SetMfaRequired(bool value) { mfaRequired = value; }

    public bool GetIsArchived() { return isArchived; }
    public void SetIsArchived(bool value) { isArchived = value; }

    /// <summary>
    /// The resolved format string gets SiteId, ProjectId, ItemId, Name and the summary as arguments
    /// 0 to 4.
    /// </summary>
    public override string ToString()
    {
        var string_ = StringResolver.Resolve(539609102);
        return string.Format(string_, SiteId, ProjectId, ItemId, Name, GetSummary());
    }

    public void ApplyProjectSetting(PluginProjectSetting project)
    {
        ProjectId = project.ProjectID;
        ItemId = string.Empty;
        SetPhotoUrl(project.PhotoURL);
        SetIsBlocked(project.IsBlocked);
        SetIsFavorited(project.IsFavorited);
        // Merges rights: existing entries keep their order, and each right from the setting that
        // is not already held is added once at the end, so [A, B] merged with [B, C, C] becomes
        // [A, B, C]. With no current list, the setting's list is taken as it is.
        CadRights = CadRights == null ? project.CADRights : CadRights.Concat(project.CADRights.Except(CadRights)).ToList();
        // Existing product types are kept; only a null list is set to CalbedexQa.
        ProductTypes = ProductTypes ?? new List<ApplicationKind>() { ApplicationKind.CalbedexQa };
        SetMfaRequired(project.MFARequired);
        SetBoxLevel(project.BoxLevel);
        SetFieldLevel(project.FieldLevel);
        SetHasFolderAccess(project.HasFolderAccess);
    }

    public void ApplyProductItem(ProductItem rootproduct)
    {
        ProjectId = null;
        ItemId = rootproduct.ItemId;
        SetPhotoUrl(rootproduct.PhotoUrl);
        SetIsBlocked(rootproduct.Blocked);
        SetIsFavorited(rootproduct.IsFavorite);
        // Unlike ApplyProjectSetting, rights are replaced rather than merged, and folder access
        // and the summary are left unchanged.
        CadRights = new List<CADModulesEnum>()
        {
            CADModulesEnum.Upload
        };
        // A null list becomes CyvaNix, the type HasFmAccess checks for.
        ProductTypes = ProductTypes ?? new List<ApplicationKind>() { ApplicationKind.CyvaNix };
        SetFieldLevel(FieldLevelEnum.None);
        SetBoxLevel(BoxLevelEnum.None);
        SetMfaRequired(false);
    }

    /// <summary>
    /// True when CalbedexFreeBim or CalbedexQa is among the product types.
    /// </summary>
    public bool HasQaOrFreeBimAccess()
    {
        if (ProductTypes.Contains(ApplicationKind.CalbedexFreeBim))
        {
            return true;
        }

        return ProductTypes.Contains(ApplicationKind.CalbedexQa);
    }

    public bool HasFmAccess()
    {
        return ProductTypes.Contains(ApplicationKind.CyvaNix);
    }

    public void SetCadRightsAndBlocked(List<CADModulesEnum> cadModulesEnums, bool isBlocked)
    {
        // Replaces the rights list reference outright instead of merging into it.
        CadRights = cadModulesEnums;
        SetIsBlocked(isBlocked);
    }
}
