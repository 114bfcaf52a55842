/// <summary>
/// Hash algorithms; Md5 is 10 while the others run 1 to 3, so declaration order differs from
/// numeric order.
/// </summary>
internal enum HashAlgorithmKind
{
    Md5 = 10,
    Sha1 = 1,
    Sha256 = 2,
    Sha512 = 3
}
