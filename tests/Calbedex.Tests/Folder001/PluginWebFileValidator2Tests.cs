using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    // 001's upload-file check: a file to upload needs a target folder id.
    public class PluginWebFileValidator2Tests
    {
        [Fact]
        public void AFileWithoutAFolderIdIsRefused()
        {
            var validator = new PluginWebFileValidator2();
            Assert.False(validator.Validate(new PluginWeb_File { BoxData = new PluginWeb_BoxData { FolderId = null } }).IsValid);
            Assert.True(validator.Validate(new PluginWeb_File { BoxData = new PluginWeb_BoxData { FolderId = (EntityId)5L } }).IsValid);
        }
    }
}
