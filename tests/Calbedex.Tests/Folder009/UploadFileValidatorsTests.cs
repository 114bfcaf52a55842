using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The upload window checks each file it exports with PluginWebFileValidator (name, asset type,
    /// IFC configuration); FileValidator is the default check of a file's folder.
    /// </summary>
    public class UploadFileValidatorsTests
    {
        // The failure messages are rendered from hidden strings (absent here); the session sets
        // this handler for unreadable messages when it signs in (SessionHelpers.InitializeSession).
        public UploadFileValidatorsTests() => Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));

        private static PluginWeb_File File(string name = "a.rvt", ModelType type = ModelType.Model, string ifc = "")
            => new PluginWeb_File { FileName = name, FileAssetType = type, IFCConfiguration = ifc, NativeFileGuid = "g" };

        [Fact]
        public void AModelFileWithNameAndTypePasses()
        {
            Assert.True(new PluginWebFileValidator().Validate(File()).IsValid);
        }

        [Theory]
        [InlineData("", ModelType.Model, "", "FileName")]
        [InlineData(null, ModelType.Model, "", "FileName")]
        [InlineData("a.rvt", ModelType.None, "", "FileAssetType")]
        [InlineData("a.rvt", (ModelType)9, "", "FileAssetType")]
        // Only IFC files need a configuration.
        [InlineData("a.ifc", ModelType.IFC, null, "IFCConfiguration")]
        [InlineData("a.ifc", ModelType.IFC, "", "IFCConfiguration")]
        [InlineData("a.rvt", ModelType.Model, null, null)]
        public void EachRuleRefusesItsOwnFault(string name, ModelType type, string ifc, string failing)
        {
            var result = new PluginWebFileValidator().Validate(File(name, type, ifc));

            // The class cascade stops at the first failing rule.
            Assert.Equal(failing == null ? new string[0] : new[] { failing }, result.Errors.Select(e => e.PropertyName).Distinct().ToArray());
        }

        [Fact]
        public void NoFileFailsWithoutThrowing()
        {
            Assert.False(new PluginWebFileValidator().Validate((PluginWeb_File)null!).IsValid);
        }

        [Fact]
        public void TheDefaultCheckWantsAFolder()
        {
            var withFolder = File();
            withFolder.BoxData = new PluginWeb_BoxData { FolderId = (Identifier2)5L };
            var withoutFolder = File();
            withoutFolder.BoxData = new PluginWeb_BoxData { FolderId = null };

            Assert.True(new FileValidator().Validate(withFolder).IsValid);
            Assert.False(new FileValidator().Validate(withoutFolder).IsValid);
        }

        [Fact]
        public void TheDefaultCheckRefusesAFileWithoutBoxData()
        {
            var withoutBoxData = File();
            withoutBoxData.BoxData = null;

            Assert.False(new FileValidator().Validate(withoutBoxData).IsValid);
        }

        [Fact]
        public void AnIfcFileWithNoBoxEntryGetsNoBoxDataOnABoxProject()
        {
            var file = File("a.ifc", ModelType.IFC, "c");

            new PluginFileMapper().ApplySource(file, null, new SlideContent());

            Assert.Null(file.BoxData);
        }
    }
}
