using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's check on a file picked for upload and the CAD program it names to the service.
    public class UploadFileRulesTests
    {
        [Theory]
        [InlineData("model.rvt", 7L, true)]
        [InlineData("  ", 7L, false)]
        [InlineData("model.rvt", null, false)]
        public void AFileNeedsANameAndAFolder(string name, long? folderId, bool valid)
        {
            var file = new PluginWeb_File { FileName = name, BoxData = new PluginWeb_BoxData { FolderId = (Identifier2?)folderId } };

            Assert.Equal(valid, new FileUploadValidator().Validate(file).IsValid);
        }

        [Fact]
        public void ACadProgramOutsideTheListIsRefused()
        {
            Assert.Equal(CadApplication.Tekla, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Tekla.ToCadSoftware());
            Assert.Throws<Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException>(() => ((Calbedex.Plugins.Core.Client.Shared.Models.CadProgram)0).ToCadSoftware());
        }
    }
}
