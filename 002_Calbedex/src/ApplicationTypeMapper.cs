/*
 * Extension methods translate between the internal ApplicationType enum and two external enums:
 * ServiceApi.ApplicationTypeEnum and CadModelClient.ViewSiteApplicationTypeEnum. There is one
 * method for each direction. Each method is a plain one-to-one switch, and any value without a
 * case throws EnumValueException instead of falling back to Unknown. The ServiceApi pair covers
 * all seven members, including PureBim. The view-site pair has no PureBim case, so PureBim cannot
 * cross the view-site boundary in either direction.
 */
using App.Cad.Api;

internal static class ApplicationTypeMapper
{
    /// <summary>
    /// Maps a ServiceApi value to the internal enum by name, so ServiceApi PureBIM becomes PureBim.
    /// ToSwApplicationType is the exact inverse over the same seven cases, so a round trip returns
    /// the starting value.
    /// </summary>
    public static ApplicationType ToApplicationType(this ServiceApi.ApplicationTypeEnum applicationType)
    {
        switch (applicationType) {
            case ServiceApi.ApplicationTypeEnum.Unknown:
                return ApplicationType.Unknown;
            case ServiceApi.ApplicationTypeEnum.PureBIM:
                return ApplicationType.PureBim;
            case ServiceApi.ApplicationTypeEnum.CalbedexQA:
                return ApplicationType.CalbedexQa;
            case ServiceApi.ApplicationTypeEnum.CalbedexBV:
                return ApplicationType.CalbedexBv;
            case ServiceApi.ApplicationTypeEnum.CyvaNix:
                return ApplicationType.CyvaNix;
            case ServiceApi.ApplicationTypeEnum.CalbedexBP:
                return ApplicationType.CalbedexBp;
            case ServiceApi.ApplicationTypeEnum.CalbedexFreeBIM:
                return ApplicationType.CalbedexFreeBim;
            default:
                // Any ServiceApi value outside the seven listed cases ends up here, including a
                // value cast from an out-of-range integer.
                throw new EnumValueException(applicationType);
        }
    }

    /// <summary>
    /// Converts a view-site value to the internal enum. Only six cases exist because the view-site
    /// enum is mapped without a PureBIM member.
    /// </summary>
    public static ApplicationType ToApplicationTypeFromViewSite(this CadModelClient.ViewSiteApplicationTypeEnum applicationType)
    {
        switch (applicationType) {
            case CadModelClient.ViewSiteApplicationTypeEnum.Unknown:
                return ApplicationType.Unknown;
            case CadModelClient.ViewSiteApplicationTypeEnum.CalbedexQA:
                return ApplicationType.CalbedexQa;
            case CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBV:
                return ApplicationType.CalbedexBv;
            case CadModelClient.ViewSiteApplicationTypeEnum.CyvaNix:
                return ApplicationType.CyvaNix;
            case CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBP:
                return ApplicationType.CalbedexBp;
            case CadModelClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM:
                return ApplicationType.CalbedexFreeBim;
            default:
                // Any view-site value not listed above is rejected here rather than being mapped
                // to Unknown.
                throw new EnumValueException(applicationType);
        }
    }

    /// <summary>
    /// Inverse of ToApplicationTypeFromViewSite. Calling it with ApplicationType.PureBim reaches
    /// the default branch and throws, so callers holding a ServiceApi-derived value must handle
    /// that case first.
    /// </summary>
    public static CadModelClient.ViewSiteApplicationTypeEnum ToViewSiteType(this ApplicationType applicationType)
    {
        switch (applicationType) {
            case ApplicationType.Unknown:
                return CadModelClient.ViewSiteApplicationTypeEnum.Unknown;
            case ApplicationType.CalbedexQa:
                return CadModelClient.ViewSiteApplicationTypeEnum.CalbedexQA;
            case ApplicationType.CalbedexBv:
                return CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBV;
            case ApplicationType.CyvaNix:
                return CadModelClient.ViewSiteApplicationTypeEnum.CyvaNix;
            case ApplicationType.CalbedexBp:
                return CadModelClient.ViewSiteApplicationTypeEnum.CalbedexBP;
            case ApplicationType.CalbedexFreeBim:
                return CadModelClient.ViewSiteApplicationTypeEnum.CalbedexFreeBIM;
            default:
                throw new EnumValueException(applicationType);
        }
    }
    
    /// <summary>
    /// Inverse of ToApplicationType: each internal member, PureBim included, maps to the ServiceApi
    /// member of the same name.
    /// </summary>
    public static ServiceApi.ApplicationTypeEnum ToSwApplicationType(this ApplicationType applicationType)
    {
        switch (applicationType) {
            case ApplicationType.Unknown:
                return ServiceApi.ApplicationTypeEnum.Unknown;
            case ApplicationType.PureBim:
                return ServiceApi.ApplicationTypeEnum.PureBIM;
            case ApplicationType.CalbedexQa:
                return ServiceApi.ApplicationTypeEnum.CalbedexQA;
            case ApplicationType.CalbedexBv:
                return ServiceApi.ApplicationTypeEnum.CalbedexBV;
            case ApplicationType.CyvaNix:
                return ServiceApi.ApplicationTypeEnum.CyvaNix;
            case ApplicationType.CalbedexBp:
                return ServiceApi.ApplicationTypeEnum.CalbedexBP;
            case ApplicationType.CalbedexFreeBim:
                return ServiceApi.ApplicationTypeEnum.CalbedexFreeBIM;
            default:
                throw new EnumValueException(applicationType);
        }
    }

}
