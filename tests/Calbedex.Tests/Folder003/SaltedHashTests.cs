using System;
using System.Text;
using Xunit;

namespace Calbedex.Tests.Folder003
{
    // 003's file-name hash: the MD5 of the file's bytes followed by its name, in Base64 without
    // padding.
    public class SaltedHashTests
    {
        [Fact]
        public void TheHashCoversTheBytesAndTheName()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("content");
            string hash = HashUtil.ComputeSaltedHash("a.rvt", bytes);
            Assert.Equal(22, hash.Length);
            Assert.NotEqual(hash, HashUtil.ComputeSaltedHash("b.rvt", bytes));
            Assert.Equal(hash, HashUtil.ComputeSaltedHash("a.rvt", Encoding.UTF8.GetBytes("content")));
            Assert.Equal("a.rvt", HashUtil.ComputeSaltedHash("a.rvt", null));
        }
    }
}
