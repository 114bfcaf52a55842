/// <summary>
/// Kind of one-time password an OtpGenerator makes: counter-based (HOPT) or time-based (TOTP).
/// </summary>
internal enum CollectionContext
{
    HOPT,
    TOTP
}
