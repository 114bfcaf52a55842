/// <summary>
/// Maps each of the four CaptureType values to the matching client API capture element type as an
/// extension method. Any other value throws UnknownEnumMappingException, so a new CaptureType
/// member needs its own case here.
/// </summary>
internal static class CaptureElementTypeMapper
{
    public static BimApiClient.CaptureElementTypeEnum ToCaptureElementType(this CaptureType type)
    {
        switch (type)
        {
            case CaptureType.Invalid:
                return BimApiClient.CaptureElementTypeEnum.Invalid;
            case CaptureType.PointCloud:
                return BimApiClient.CaptureElementTypeEnum.Pointcloud;
            case CaptureType.Image360:
                return BimApiClient.CaptureElementTypeEnum.Image360;
            case CaptureType.Image2D:
                return BimApiClient.CaptureElementTypeEnum.Image2D;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(type);
        }
    }
}
