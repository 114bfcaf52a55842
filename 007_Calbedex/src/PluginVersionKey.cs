/*
 * Immutable key pairing a plugin version with a flag. It overrides Equals and GetHashCode so that
 * equal pairs match as dictionary or set keys.
 */
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal sealed class PluginVersionKey
{
    public readonly PluginVersion Version;
    public readonly bool IncludeFlag;

    public PluginVersionKey(PluginVersion version, bool includeFlag)
    {
        Version = version;
        IncludeFlag = includeFlag;
    }

    public override bool Equals(object obj)
    {
        var other = obj as PluginVersionKey;

        if (other == null)
        {
            return false;
        }

        // The flags are compared first, and the versions only when the flags agree. A null Version
        // on the other key throws at this point.
        if (other.IncludeFlag == IncludeFlag)
        {
            return other.Version.Equals(Version);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // For example, a version hash of 5 gives 155 with the flag false and 156 with it true,
        // because true hashes to 1 and false to 0.
        return Version.GetHashCode() * 31 + IncludeFlag.GetHashCode();
    }
}
