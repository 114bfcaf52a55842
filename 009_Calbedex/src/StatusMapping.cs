/// <summary>
/// Maps a LegacyStatus to an ExportResultCode: Ok, Warning and Error go to their counterparts, and
/// any other value goes to Unknown.
/// </summary>
internal static class StatusMapping
{
    public static ExportResultCode ToStatusCode(this LegacyStatus status) =>
        status switch
        {
            LegacyStatus.Ok => ExportResultCode.Success,
            LegacyStatus.Warning => ExportResultCode.Warning,
            LegacyStatus.Error => ExportResultCode.Error,
            _ => ExportResultCode.Unknown
        };
}
