/*
 * Pairs a PluginVersion with a prerelease flag in readonly fields and gives value equality over
 * both.
 */
using System;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal sealed class VersionFlagPair
{
	public readonly PluginVersion version;

	public readonly bool includePrerelease;

	public VersionFlagPair(PluginVersion version, bool includePrerelease)
	{
		this.version = version;
		this.includePrerelease = includePrerelease;
	}

	public override bool Equals(object obj)
	{
		VersionFlagPair other = obj as VersionFlagPair;
		// Flags are compared first; version equality is then asked of the other pair's version.
		if (other != null && other.includePrerelease == includePrerelease)
		{
			return other.version.Equals(version);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// version must be non-null; for example, a version hash of 10 with the flag set gives 10 *
		// 31 + 1 = 311.
		return version.GetHashCode() * 31 + includePrerelease.GetHashCode();
	}
}
