using System.IO;
using System.IO.Compression;
using Xunit;

namespace Calbedex.Tests.Fonts
{
    // DrawingIo reads a DWFX drawing through PackageReader, which unpacks the package to a temp folder.
    public class PackageReaderTests
    {
        [Fact]
        public void AMissingPackageIsNotFound()
        {
            var sheet = new DrawingIo.DrawingSheet();
            Assert.Throws<FileNotFoundException>(() => PackageReader.LoadPackage(Path.Combine(Path.GetTempPath(), "no-such.dwfx"), ref sheet, null, null, null));
        }

        [Fact]
        public void AnEntryThatWouldLandOutsideTheTempFolderIsRefused()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string zip = Path.Combine(dir, "slip.dwfx");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                archive.CreateEntry("../outside.txt");
            }
            PackageReader.TempRootOverride = dir;
            try
            {
                Assert.Throws<IOException>(() => PackageReader.LoadEntries(zip));
                Assert.False(File.Exists(Path.Combine(dir, "outside.txt")));
            }
            finally
            {
                PackageReader.TempRootOverride = null;
                Directory.Delete(dir, true);
            }
        }
    }
}
