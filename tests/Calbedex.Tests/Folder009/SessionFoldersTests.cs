using System.IO;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // The exporters' temporary files (SessionFolders; 007's callers of TempFolders use it too).
    public class SessionFoldersTests
    {
        [Fact]
        public void AnExportFileNameIsNewEachTimeInTheBaseFolderAndIsNotCreated()
        {
            string first = SessionFolders.CreateTempFile("dwg");
            string second = SessionFolders.CreateTempFile("dwg");

            Assert.StartsWith(SessionFolders.GetBaseFolder(), first);
            Assert.EndsWith(".dwg", first);
            Assert.NotEqual(first, second);
            Assert.False(File.Exists(first));
            Assert.DoesNotContain(".", Path.GetFileName(SessionFolders.CreateTempFile(null)));
        }
    }
}
