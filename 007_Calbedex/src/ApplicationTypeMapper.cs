/// <summary>
/// Translates the view-model application type enum into the matching ApplicationInfo value, one
/// case per known member. Any value without a match, including undefined numeric values cast to the
/// enum, falls back to ApplicationInfo.Unknown.
/// </summary>
internal static class ApplicationTypeMapper
{
    public static ApplicationInfo ToApplicationKind(this ViewModels.ApplicationTypeEnum type)
    {
        switch (type)
        {
            case ViewModels.ApplicationTypeEnum.Unknown:
                return ApplicationInfo.Unknown;
            case ViewModels.ApplicationTypeEnum.CalbedexQA:
                return ApplicationInfo.CalbedexQA;
            case ViewModels.ApplicationTypeEnum.CalbedexBV:
                return ApplicationInfo.CalbedexBV;
            case ViewModels.ApplicationTypeEnum.CyvaNix:
                return ApplicationInfo.CyvaNix;
            case ViewModels.ApplicationTypeEnum.CalbedexBP:
                return ApplicationInfo.CalbedexBP;
            case ViewModels.ApplicationTypeEnum.CalbedexFreeBIM:
                return ApplicationInfo.CalbedexFreeBIM;
            default:
                // PureBIM is matched inside the default branch rather than by its own case label,
                // but it maps just like the others; every remaining value reaches the Unknown
                // return below.
                if (type == ViewModels.ApplicationTypeEnum.PureBIM)
                {
                    return ApplicationInfo.PureBIM;
                }

                return ApplicationInfo.Unknown;
        }
    }
}
