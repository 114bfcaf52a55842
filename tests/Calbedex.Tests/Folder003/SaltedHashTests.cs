using System;
using System.Text;
using Xunit;

namespace Calbedex.Tests.Folder003
{
    // The file-name hash (001's HashHelper; 003's HashUtil is the same class under another
    // name): the MD5 of the file's bytes followed by its name, in Base64 without padding.
    public class SaltedHashTests
    {
        [Fact]
        public void TheHashCoversTheBytesAndTheName()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("content");
            string hash = HashHelper.HashWithSalt("a.rvt", bytes);
            Assert.Equal(22, hash.Length);
            Assert.NotEqual(hash, HashHelper.HashWithSalt("b.rvt", bytes));
            Assert.Equal(hash, HashHelper.HashWithSalt("a.rvt", Encoding.UTF8.GetBytes("content")));
            Assert.Equal("a.rvt", HashHelper.HashWithSalt("a.rvt", null));
        }
    }
}
