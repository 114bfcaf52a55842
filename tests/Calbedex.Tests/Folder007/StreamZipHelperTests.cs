using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // StreamZipHelper and its copies (009 ZipHelper, 001 ZipPackager, 002 ZipFileHelper) put a file into a zip under a Uri's name.
    public class StreamZipHelperTests
    {
        [Theory]
        [InlineData("007")]
        [InlineData("009")]
        [InlineData("001")]
        [InlineData("002")]
        public void ARelativeUriNamesTheEntryByItsPath(string copy)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string source = Path.Combine(dir, "source.txt");
                File.WriteAllText(source, "model");
                var name = new Uri("views/plan%201.xml", UriKind.Relative);
                using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "package.zip"), ZipArchiveMode.Update))
                {
                    if (copy == "007") StreamZipHelper.AddFileEntry(zip, source, name, CompressionLevel.Optimal);
                    if (copy == "009") ZipHelper.AddFileEntry(zip, source, name, CompressionLevel.Optimal);
                    if (copy == "001") ZipPackager.AddFileToArchive(zip, source, name, CompressionLevel.Optimal);
                    if (copy == "002") ZipFileHelper.WriteEntryFromFile(zip, source, name, CompressionLevel.Optimal);
                    Assert.Equal(new[] { "views/plan 1.xml" }, zip.Entries.Select(e => e.FullName).ToArray());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
