/*
 * Key pairing a plugin version with a strict flag; two keys are equal only when both flags match
 * and the versions are equal, and equal keys give the same hash.
 */
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal sealed class VersionKey
{
	public readonly PluginVersion Version;

	public readonly bool IsStrict;

	public VersionKey(PluginVersion version, bool isStrict)
	{
		Version = version;
		IsStrict = isStrict;
	}

	public override bool Equals(object obj)
	{
		VersionKey other = obj as VersionKey;
		if (other == null)
		{
			return false;
		}
		if (other.IsStrict == IsStrict)
		{
			return other.Version.Equals(Version);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Version.GetHashCode() * 31 + IsStrict.GetHashCode();
	}
}
