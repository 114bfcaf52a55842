/// <summary>
/// The signed-in user's cached platform settings that the build configuration reads first: the
/// service URL and the build hash (either may be empty, and the configuration then falls back to
/// its release track).
/// </summary>
public interface ConfigProvider
{
    string __nd25c00d578e2c4ef91e77370();

    string __n0bc33e1f15813e4c479e151c();
}
