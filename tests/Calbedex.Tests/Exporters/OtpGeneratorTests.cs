using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class OtpGeneratorTests
    {
        // RFC 4226, appendix D: the secret "12345678901234567890" and its HOTP values.
        private static OtpGenerator Rfc4226(long counter)
        {
            var otp = new OtpGenerator(CollectionContext.HOPT, HashAlgorithm.SHA1, Encoding.ASCII.GetBytes("12345678901234567890"));
            otp.SetCounter(counter);
            return otp;
        }

        [Theory]
        [InlineData(0, "755224")]
        [InlineData(1, "287082")]
        [InlineData(9, "520489")]
        public void GenerateCode_GivesTheRfc4226TestValues(long counter, string expected)
        {
            Assert.Equal(expected, Rfc4226(counter).GenerateCode());
        }

        [Fact]
        public void GenerateCode_KeepsAsManyDigitsAsSet()
        {
            var otp = Rfc4226(0);
            otp.SetDigits(8);
            Assert.Equal("84755224", otp.GenerateCode());
        }

        [Fact]
        public void VerifyHashedCode_AcceptsTheSaltedCodeOnceThenMovesTheCounterOn()
        {
            var otp = Rfc4226(5);
            string hash = OtpGenerator.HashWithSalt(Rfc4226(5).GenerateCode(), "1700000000");

            Assert.True(otp.VerifyHashedCode("1700000000", hash, 0, 0));
            Assert.Equal(6, otp.GetCounter());
            Assert.False(otp.VerifyHashedCode("1700000000", hash, 0, 0));
        }

        [Fact]
        public void VerifyHashedCode_RefusesWhenTheClockOffsetPassesFifteenMinutes()
        {
            var otp = Rfc4226(5);
            otp.SetTimeOffset(901);
            Assert.False(otp.VerifyHashedCode("1700000000", OtpGenerator.HashWithSalt(Rfc4226(5).GenerateCode(), "1700000000"), 0, 0));
        }

        [Fact]
        public void HashWithSalt_LeavesTheCodeAsItIsWithoutATimestamp_AndHashesItWithOne()
        {
            Assert.Equal("755224", OtpGenerator.HashWithSalt("755224", null));
            string expected = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("" + "755224")));
            Assert.Equal(expected, OtpGenerator.HashWithSalt("755224", ""));
        }
    }
}
