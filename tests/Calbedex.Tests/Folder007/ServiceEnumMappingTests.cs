using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // The view and capture kinds sent to the platform (009's mappers, of which 007 holds copies):
    // each known kind maps one to one, an unknown one is refused.
    public class ServiceEnumMappingTests
    {
        [Fact]
        public void ViewCategoriesMapToTheirDrawingTypes()
        {
            Assert.Equal(BimApiClient.DrawingTypeEnum.Section, ViewCategory.Section.ToDrawingType());
            Assert.Throws<UnknownEnumMappingException>(() => ((ViewCategory)99).ToDrawingType());
        }

        [Fact]
        public void CaptureTypesMapToTheirElementTypes()
        {
            Assert.Equal(BimApiClient.CaptureElementTypeEnum.Pointcloud, CaptureType.PointCloud.ToCaptureElementType());
            Assert.Throws<UnknownEnumMappingException>(() => ((CaptureType)99).ToCaptureElementType());
        }
    }
}
