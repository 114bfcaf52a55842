/*
 * Holds a three-part numeric version with an optional prerelease suffix, parsed from text or built
 * from numbers, and orders and equates versions by their numbers and suffix. Text that fails to
 * parse yields an object with IsValid false rather than an exception. Equality and ordering use
 * only Major, Minor, Patch and Prerelease, not Original or IsValid.
 */
using System;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    public sealed class PluginVersion : IEquatable<PluginVersion>, IComparable<PluginVersion>
    {

		private readonly string original;
        public readonly int Major;
        public readonly int Minor;
        public readonly int Patch;
		private readonly string? prerelease;
		private readonly bool isValid;

		/// <summary>
		/// Leaves every number at zero and Original unset, so only IsValid tells this apart from a
		/// real 0.0.0.
		/// </summary>
		public PluginVersion() {
			isValid = false;
		}

		public PluginVersion(int major, int minor, int patch, string? prerelease = null) {
			this.Major = major;
			this.Minor = minor;
			this.Patch = patch;
			this.prerelease = prerelease;
			this.isValid = true;
			// Original is rebuilt from the parts, e.g. (1, 2, 3, "rc2") gives "1.2.3-rc2".
			this.original = prerelease == null ? $"{major}.{minor}.{patch}" : $"{major}.{minor}.{patch}-{prerelease}";
		}

		/// <summary>
		/// Any failure, including null input (Trim throws) or empty input (IndexOf start 1 is past
		/// the end), is caught and leaves IsValid false.
		/// </summary>
		public PluginVersion(string version) {
			original = version ?? string.Empty;
			try 
			{
				string versionWithoutBuildMetadata = version!.Trim();
				string releaseString;
				string? prerelease = null;

				// The search starts at index 1, so a leading hyphen is never the separator; only
				// the first later hyphen splits, e.g. "1.2.3-rc-1" gives release "1.2.3" and
				// prerelease "rc-1".
				int indexOfFirstHyphen = versionWithoutBuildMetadata.IndexOf('-', 1);
				if (indexOfFirstHyphen >= 0) {
					prerelease = versionWithoutBuildMetadata.Substring(indexOfFirstHyphen + 1);
					releaseString = versionWithoutBuildMetadata.Substring(0, indexOfFirstHyphen);
				}
				else {
					releaseString = versionWithoutBuildMetadata;
				}
				string[] releaseSplit = releaseString.Split('.');
				if (releaseSplit.Length != 3) {
					isValid = false; //error
					return;
				}
				
				Major = int.Parse(releaseSplit[0]);
				Minor = int.Parse(releaseSplit[1]);
				Patch = int.Parse(releaseSplit[2]);
				this.prerelease = prerelease;
				isValid = true;
			}
			catch {
				isValid = false;
			}

		}

		public string Original => original;

		public bool IsValid => isValid;

		///<summary>
		///Version can have an extra suffix defining it as a prerelease (like '-rc2')
		///</summary>
		public string? Prerelease => prerelease;

        public override string ToString() => Original;

		public override bool Equals(object? obj) => Equals(obj as PluginVersion);

		public bool Equals(PluginVersion? other) {
			if (other == null) return false;
			return this.Major == other.Major && this.Minor == other.Minor && this.Patch == other.Patch && StringComparer.OrdinalIgnoreCase.Equals(this.Prerelease, other.Prerelease);
		}

		/// <summary>
		/// A null prerelease adds nothing, so it hashes as the release numbers alone.
		/// </summary>
		public override int GetHashCode() {
			int hash = 17;
			unchecked {
				hash = hash * 23 + Major.GetHashCode();
				hash = hash * 23 + Minor.GetHashCode();
				hash = hash * 23 + Patch.GetHashCode();
				//prerelease equality ignores case
				if (Prerelease != null)
					hash = hash * 23 + Prerelease.ToLowerInvariant().GetHashCode();
			}
			return hash;
		}

		
		
		public int CompareTo(PluginVersion? other) {
			if (other is null)
				return 1;
			int result = Major.CompareTo(other.Major);
			if (result != 0)
				return result;
			result = Minor.CompareTo(other.Minor);
			if (result != 0)
				return result;
			result = Patch.CompareTo(other.Patch);
			if (result != 0)
				return result;
			// A release sorts above its prereleases: 1.0.0 > 1.0.0-rc1.
			if (Prerelease == null && other.Prerelease != null)
				return 1;
			if (Prerelease != null && other.Prerelease == null)
				return -1;
			if (Prerelease != null && other.Prerelease != null)
				return StringComparer.OrdinalIgnoreCase.Compare(Prerelease, other.Prerelease);
			return 0;
		}
    
		public static bool operator ==(PluginVersion? left, PluginVersion? right) {
			if (left is null) {
				return right is null;
			}
			return left.Equals(right);
		}
    
		public static bool operator !=(PluginVersion? left, PluginVersion? right) {
			return !(left == right);
		}

		public static bool operator <(PluginVersion? left, PluginVersion? right) {
			// A null left side is never less or greater; a non-null left side is greater than
			// null, because CompareTo returns 1.
			if (left is null) return false;
			return left.CompareTo(right) < 0;
		}

		public static bool operator >(PluginVersion? left, PluginVersion? right) {
			if (left is null) return false;
			return left.CompareTo(right) > 0;
		}

		public static bool operator <=(PluginVersion? left, PluginVersion? right) {
			return left == right || left < right;
		}

		public static bool operator >=(PluginVersion? left, PluginVersion? right) {
			return left == right || left > right;
		}
	}
}
