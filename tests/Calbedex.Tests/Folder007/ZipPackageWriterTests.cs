using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // The package writer (009's ZipArchiveWriter2; 007's ZipPackageWriter is its copy): files go into a zip that the upload sends.
    public class ZipPackageWriterTests
    {
        [Theory]
        [InlineData(false, new[] { "old.txt", "new.txt" })]
        [InlineData(true, new[] { "new.txt" })]
        public void AppendsToAnExistingPackageUnlessAskedToOverwrite(bool overwrite, string[] expected)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string source = Path.Combine(dir, "source.txt");
                File.WriteAllText(source, "model");
                string package = Path.Combine(dir, "package.zip");
                var first = new ZipArchiveWriter2(package, false);
                first.AddFile(source, "old.txt");
                first.Close();

                var second = new ZipArchiveWriter2(package, overwrite);
                second.AddFile(source, "new.txt");
                second.Close();

                using (ZipArchive zip = ZipFile.OpenRead(package))
                {
                    Assert.Equal(expected, zip.Entries.Select(e => e.FullName).ToArray());
                    Assert.Equal("model", new StreamReader(zip.Entries.Last().Open()).ReadToEnd());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
