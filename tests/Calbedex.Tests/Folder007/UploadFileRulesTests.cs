using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // 007's checks on a file picked for upload, the CAD program sent to the service and the colours
    // the geometry export compares.
    public class UploadFileRulesTests
    {
        [Theory]
        [InlineData("model.rvt", 7L, true)]
        [InlineData("  ", 7L, false)]
        [InlineData("model.rvt", null, false)]
        public void AFileNeedsANameAndAFolder(string name, long? folderId, bool valid)
        {
            var file = new PluginWeb_File { FileName = name, BoxData = new PluginWeb_BoxData { FolderId = (EntityId?)folderId } };

            Assert.Equal(valid, new FileUploadValidator().Validate(file).IsValid);
        }

        [Fact]
        public void ACadProgramOutsideTheListIsRefused()
        {
            Assert.Equal(CadApplication.Tekla, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Tekla.ToCadSoftware());
            Assert.Throws<Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException>(() => ((Calbedex.Plugins.Core.Client.Shared.Models.CadProgram)0).ToCadSoftware());
        }

        [Fact]
        public void SwatchesMatchOnSequenceAndRgbAndTwoMissingColoursAreEqual()
        {
            var red = new ColorSwatch(); red.SetColor(new Color(255, 0, 0)); red.SetSequence(1);
            var alsoRed = new ColorSwatch(); alsoRed.SetColor(new Color(255, 0, 0)); alsoRed.SetSequence(1);
            var later = new ColorSwatch(); later.SetColor(new Color(255, 0, 0)); later.SetSequence(2);

            Assert.True(ColorSwatch.AreEqual(red, alsoRed));
            Assert.False(ColorSwatch.AreEqual(red, later));
            Assert.False(ColorSwatch.AreEqual(red, null));
            Assert.True(ColorSwatch.AreEqual(null, new ColorSwatch()));
        }
    }
}
