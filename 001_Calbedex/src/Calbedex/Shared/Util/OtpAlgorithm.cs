/*
 * OTP hash algorithms; MD5 is 10 while the SHA values are 1 to 3, and zero matches no member.
 */
namespace Calbedex.Shared.Util
{
    enum OtpAlgorithm
    {
        MD5 = 10,
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 3
    }
}
