/// <summary>
/// Converts the API client's application type enum into the internal ApplicationCode. Each listed
/// case maps directly; for example, CyvaNix becomes FM. PureBIM is not a case of its own. It is
/// recognised inside the default branch, which returns Unknown for every other value that has no
/// case.
/// </summary>
internal static class ApplicationTypeMapper
{
    public static ApplicationCode ToCode(this BimApiClient.ApplicationTypeEnum applicationType)
    {
        switch (applicationType)
        {
            default:
                if (applicationType == BimApiClient.ApplicationTypeEnum.PureBIM)
                    return ApplicationCode.PureBIM;
                return ApplicationCode.Unknown;
            case BimApiClient.ApplicationTypeEnum.Unknown: return ApplicationCode.Unknown;
            case BimApiClient.ApplicationTypeEnum.CalbedexQA: return ApplicationCode.QA;
            case BimApiClient.ApplicationTypeEnum.CalbedexBV: return ApplicationCode.BV;
            case BimApiClient.ApplicationTypeEnum.CyvaNix: return ApplicationCode.FM;
            case BimApiClient.ApplicationTypeEnum.CalbedexBP: return ApplicationCode.BP;
            case BimApiClient.ApplicationTypeEnum.CalbedexFreeBIM: return ApplicationCode.FreeBIM;
        }
    }
}
