using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Key combining a plugin version with an active flag. Two keys are equal when both flags match and
/// the versions are equal. The hash is the version hash times 31 plus the flag hash, so equal keys
/// hash alike.
/// </summary>
internal sealed class PluginVersionKey
{
	public readonly PluginVersion Version;
	public readonly bool IsActive;

	public PluginVersionKey(PluginVersion version, bool isActive)
	{
		Version = version;
		IsActive = isActive;
	}

	public override bool Equals(object obj)
	{
		PluginVersionKey other = obj as PluginVersionKey;
		if (other != null && other.IsActive == IsActive)
		{
			return other.Version.Equals(Version);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Version.GetHashCode() * 31 + IsActive.GetHashCode();
	}
}
