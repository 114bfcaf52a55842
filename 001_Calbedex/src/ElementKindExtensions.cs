/*
 * Converts between the application's ContentKind and the capture element enums of two clients,
 * BimApiClient and CadModelClient. Each of the four methods is a switch over the same four cases:
 * Invalid, PointCloud, Image360 and Image2D. A value without a case throws
 * UnknownEnumMappingException, so a bad value fails at once instead of being passed on as a
 * default.
 */
using App.Assets.Columns;

internal static class ElementKindExtensions
{
    /// <summary>
    /// Used when reading from BimApiClient. For example, Pointcloud becomes ContentKind.PointCloud.
    /// Any member of the client enum not listed here throws.
    /// </summary>
    public static ContentKind ToElementKind(this BimApiClient.CaptureElementTypeEnum value)
    {
        switch (value)
        {
            case BimApiClient.CaptureElementTypeEnum.Invalid:
                return ContentKind.Invalid;
            case BimApiClient.CaptureElementTypeEnum.Pointcloud:
                return ContentKind.PointCloud;
            case BimApiClient.CaptureElementTypeEnum.Image360:
                return ContentKind.Image360;
            case BimApiClient.CaptureElementTypeEnum.Image2D:
                return ContentKind.Image2D;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(value);
        }
    }

    /// <summary>
    /// Same mapping as the BimApiClient overload, applied to the CadModelClient enum, so both
    /// clients give the same ContentKind for the same capture type.
    /// </summary>
    public static ContentKind ToElementKind(this CadModelClient.CaptureElementTypeEnum value)
    {
        switch (value)
        {
            case CadModelClient.CaptureElementTypeEnum.Invalid:
                return ContentKind.Invalid;
            case CadModelClient.CaptureElementTypeEnum.Pointcloud:
                return ContentKind.PointCloud;
            case CadModelClient.CaptureElementTypeEnum.Image360:
                return ContentKind.Image360;
            case CadModelClient.CaptureElementTypeEnum.Image2D:
                return ContentKind.Image2D;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(value);
        }
    }

    /// <summary>
    /// The inverse of the BimApiClient mapping, so a value converted there and back comes out the
    /// same. If ContentKind gains a member, this switch and ToLegacyElementType must both get a
    /// case, or converting that member will throw.
    /// </summary>
    public static BimApiClient.CaptureElementTypeEnum ToCaptureElementType(this ContentKind value)
    {
        switch (value)
        {
            case ContentKind.Invalid:
                return BimApiClient.CaptureElementTypeEnum.Invalid;
            case ContentKind.PointCloud:
                return BimApiClient.CaptureElementTypeEnum.Pointcloud;
            case ContentKind.Image360:
                return BimApiClient.CaptureElementTypeEnum.Image360;
            case ContentKind.Image2D:
                return BimApiClient.CaptureElementTypeEnum.Image2D;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(value);
        }
    }

    /// <summary>
    /// Converts to the CadModelClient enum, using the same four cases as ToCaptureElementType.
    /// </summary>
    public static CadModelClient.CaptureElementTypeEnum ToLegacyElementType(this ContentKind value)
    {
        switch (value)
        {
            case ContentKind.Invalid:
                return CadModelClient.CaptureElementTypeEnum.Invalid;
            case ContentKind.PointCloud:
                return CadModelClient.CaptureElementTypeEnum.Pointcloud;
            case ContentKind.Image360:
                return CadModelClient.CaptureElementTypeEnum.Image360;
            case ContentKind.Image2D:
                return CadModelClient.CaptureElementTypeEnum.Image2D;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(value);
        }
    }
}
