/*
 * Names four support states for a version; zero is Supported, so an unset field reads as
 * Supported.
 */
namespace App.Assets.Columns
{
    internal enum VersionSupportState
    {
        Supported = 0,
        Deprecated = 1,
        Unsupported = 2,
        NoConfig = 3
    }
}
