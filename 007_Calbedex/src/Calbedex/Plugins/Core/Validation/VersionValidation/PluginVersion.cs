/*
 * Holds a three-part numeric version with an optional prerelease tag, built from numbers or by
 * parsing text. Parsing never throws: text that does not split into exactly three integer parts,
 * or that makes a parse step fail, gives an object whose IsValid is false. Equality, hashing and
 * ordering use only Major, Minor, Patch and the prerelease text ignoring case, so validity and the
 * original text play no part. The comparison operators are built on CompareTo and ==.
 */
using System;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
	public sealed class PluginVersion : IEquatable<PluginVersion>, IComparable<PluginVersion>
	{
		private readonly string _original;
		private readonly bool _isValid;
		public readonly int Major;
		public readonly int Minor;
		public readonly int Patch;
		private readonly string _prerelease;

		public PluginVersion()
		{
			_isValid = false;
		}

		/// <summary>
		/// Always valid, with no range check on the parts; Original is formatted from a looked-up
		/// pattern, and a second pattern also takes the prerelease.
		/// </summary>
		public PluginVersion(int major, int minor, int patch, string prerelease = null)
		{
			Major = major;
			Minor = minor;
			Patch = patch;
			_prerelease = prerelease;
			_isValid = true;
			_original = prerelease == null
				? string.Format(ResourceStringLoader.LookupString(1372470454), major, minor, patch)
				: string.Format(ResourceStringLoader.LookupString(1372470492), major, minor, patch, prerelease);
		}

		/// <summary>
		/// Parses text such as "1.2.3-beta". The first dash after the first character splits off
		/// the prerelease, so "1.2.3-rc-1" gives the prerelease "rc-1". The rest must split on dots
		/// into exactly three integers.
		/// </summary>
		public PluginVersion(string version)
		{
			_original = version ?? string.Empty;
			try
			{
				string trimmed = version.Trim();
				string core = trimmed;
				string prerelease = null;
				// Starting at index 1 keeps a leading dash in the core, where int.Parse reads it
				// as a minus sign. On an empty string, index 1 lies past the end, so IndexOf
				// throws and the catch marks the version invalid.
				int dashIndex = trimmed.IndexOf('-', 1);
				if (dashIndex >= 0)
				{
					prerelease = trimmed.Substring(dashIndex + 1);
					core = trimmed.Substring(0, dashIndex);
				}

				string[] parts = core.Split('.');
				if (parts.Length != 3)
				{
					_isValid = false;
					return;
				}

				// A non-numeric or overflowing part throws here. Parts parsed before the failing
				// one keep their values, even though the version is marked invalid.
				Major = int.Parse(parts[0]);
				Minor = int.Parse(parts[1]);
				Patch = int.Parse(parts[2]);
				_prerelease = prerelease;
				_isValid = true;
			}
			catch
			{
				// A null input also ends up here, because Trim is called on it; Original was
				// already set to empty.
				_isValid = false;
			}
		}

		public string Original => _original;

		public bool IsValid => _isValid;

		public string Prerelease => _prerelease;

		public override string ToString()
		{
			return Original;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PluginVersion);
		}

		/// <summary>
		/// Two invalid versions with equal parts compare equal. A null prerelease equals only
		/// another null.
		/// </summary>
		public bool Equals(PluginVersion other)
		{
			if ((object)other == null)
			{
				return false;
			}

			return Major == other.Major
				&& Minor == other.Minor
				&& Patch == other.Patch
				&& string.Equals(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			int hash = 17;
			hash = hash * 23 + Major.GetHashCode();
			hash = hash * 23 + Minor.GetHashCode();
			hash = hash * 23 + Patch.GetHashCode();
			if (Prerelease != null)
			{
				// Lowercasing lets tags that differ only in case, which Equals treats as equal,
				// add the same value to the hash.
				hash = hash * 23 + Prerelease.ToLowerInvariant().GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// At equal numbers, a version without a prerelease sorts after one with it, so 1.2.3 &gt;
		/// 1.2.3-beta. Tags are compared as whole strings, ordinally ignoring case, so "beta.10"
		/// sorts before "beta.2".
		/// </summary>
		public int CompareTo(PluginVersion other)
		{
			if ((object)other == null)
			{
				return 1;
			}

			int result = Major.CompareTo(other.Major);
			if (result != 0)
			{
				return result;
			}

			result = Minor.CompareTo(other.Minor);
			if (result != 0)
			{
				return result;
			}

			result = Patch.CompareTo(other.Patch);
			if (result != 0)
			{
				return result;
			}

			if (Prerelease == null && other.Prerelease != null)
			{
				return 1;
			}
			if (Prerelease != null && other.Prerelease == null)
			{
				return -1;
			}
			if (Prerelease != null && other.Prerelease != null)
			{
				return string.Compare(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
			}
			return 0;
		}

		public static bool operator ==(PluginVersion left, PluginVersion right)
		{
			if ((object)left == null)
			{
				return (object)right == null;
			}
			return left.Equals(right);
		}

		public static bool operator !=(PluginVersion left, PluginVersion right)
		{
			return !(left == right);
		}

		/// <summary>
		/// A null left side gives false. A null right side reaches CompareTo, which ranks any
		/// instance above null.
		/// </summary>
		public static bool operator <(PluginVersion left, PluginVersion right)
		{
			if ((object)left == null)
			{
				return false;
			}
			return left.CompareTo(right) < 0;
		}

		public static bool operator >(PluginVersion left, PluginVersion right)
		{
			if ((object)left == null)
			{
				return false;
			}
			return left.CompareTo(right) > 0;
		}

		/// <summary>
		/// Two nulls give true. Otherwise the result comes from the strict operator, so null &lt;=
		/// x is false.
		/// </summary>
		public static bool operator <=(PluginVersion left, PluginVersion right)
		{
			if (left == right)
			{
				return true;
			}
			return left < right;
		}

		public static bool operator >=(PluginVersion left, PluginVersion right)
		{
			if (left == right)
			{
				return true;
			}
			return left > right;
		}
	}
}
