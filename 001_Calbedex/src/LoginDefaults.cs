/// <summary>
/// Default login values
/// </summary>
internal sealed class LoginDefaults
{
    public static string DefaultUserName = StringResolver.Resolve(539494882);
    public static string DefaultPassword = string.Empty;

    public static ApplicationStorage CreateDefaultCredentials()
    {
        // Password is passed first and user name second; the fields are mutable statics, so
        // reassigning them changes later results.
        return new ApplicationStorage(DefaultPassword, DefaultUserName);
    }
}
