using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Calbedex.Tests.Folder001
{
    public class PackagingTests
    {
        [Fact]
        public void AddFileToArchive_StoresTheFileUnderTheUriAndCopiesItAll()
        {
            string dir = Path.Combine(Path.GetTempPath(), "f001zip" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string src = Path.Combine(dir, "model.bin");
                byte[] data = new byte[40000];
                new Random(1).NextBytes(data);
                File.WriteAllBytes(src, data);
                string zip = Path.Combine(dir, "out.zip");
                Uri uri = new Uri("file:///pkg/model.bin");
                using (ZipArchive za = ZipPackager.CreateZipArchive(zip))
                {
                    ZipPackager.AddFileToArchive(za, src, uri, CompressionLevel.Fastest);
                }
                using (ZipArchive za = ZipFile.OpenRead(zip))
                using (MemoryStream ms = new MemoryStream())
                {
                    ZipArchiveEntry entry = Assert.Single(za.Entries);
                    Assert.Equal(uri.AbsoluteUri, entry.FullName);
                    using (Stream s = entry.Open()) s.CopyTo(ms);
                    Assert.Equal(data, ms.ToArray());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData("upload@ExportFiles@{\"a\":\"x@y\"}", new[] { "upload", "ExportFiles", "{\"a\":\"x@y\"}" })]
        [InlineData("upload@Ping", new[] { "upload", "Ping" })]
        public void SplitKey_KeepsFurtherAtSignsInTheThirdPart(string link, string[] expected)
        {
            Assert.Equal(expected, ExportKeyParser.SplitKey(link));
        }

        [Theory]
        [InlineData("Sheet 2", "Sheet 10")]
        [InlineData("A9B", "A10A")]
        [InlineData("2", "10")]
        public void ToNaturalKey_OrdersNumberRunsByValue(string smaller, string larger)
        {
            Assert.True(string.CompareOrdinal(NaturalKeys.ToNaturalKey(smaller), NaturalKeys.ToNaturalKey(larger)) < 0);
        }

        [Theory]
        [InlineData("Level", "Level")]
        [InlineData("", "")]
        [InlineData(null, null)]
        [InlineData("L12", "L0000000012")]
        public void ToNaturalKey_PadsOnlyNumberRuns(string value, string expected)
        {
            Assert.Equal(expected, NaturalKeys.ToNaturalKey(value));
        }
    }
}
