using System;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    /// <summary>
    /// Represents a version using the Semantic Versioning standard
    /// </summary>
    public sealed class PluginVersion : IEquatable<PluginVersion>, IComparable<PluginVersion>
    {
        private readonly string _original;

        private readonly bool _isValid;

        /// <summary>
        /// The <see cref="PluginVersion" /> class represents a version using the Semantic Versioning standard.
        /// </summary>
        public readonly int Major, Minor, Patch;

        /// <summary>
        /// The <see cref="PluginVersion" /> class represents a version using the Semantic Versioning standard.
        /// </summary>
        public string Original => _original;

        /// <summary>
        /// Indicate if this version instance contains a valid version.
        /// </summary>
        public bool IsValid => _isValid;

        /// <summary>
        /// The <see cref="PluginVersion" /> class represents a version using the Semantic Versioning standard.
        /// </summary>
        public string Prerelease => _prerelease;

        private readonly string _prerelease;

        /// <summary>
        /// Constructs an instance that holds no valid version.
        /// </summary>
        public PluginVersion()
        {
            _isValid = false;
        }

        /// <summary>
        /// Constructs a new instance with the given version numbers and metadata.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="patch"></param>
        /// <param name="prerelease"></param>
        public PluginVersion(int major, int minor, int patch, string prerelease = null)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            _prerelease = prerelease;
            _isValid = true;
            _original = prerelease == null ? $"{major}.{minor}.{patch}" : $"{major}.{minor}.{patch}-{prerelease}";
        }

        /// <summary>
        /// The <see cref="PluginVersion" /> class represents a version using the Semantic Versioning standard. This is the version-string representation of the value.
        /// </summary>
        public PluginVersion(string version)
        {
            // Original keeps the raw input, untrimmed, even when parsing fails; a null input
            // becomes an empty string, and the Trim below then throws into the catch, giving an
            // invalid version.
            _original = version ?? string.Empty;

            try
            {
                var trimmed = version.Trim();
                string versionPart = trimmed;
                string prerelease = null;
                // Searching from index 1 means a leading hyphen is not treated as the prerelease
                // separator. For "1.2.3-beta.1" the split gives "1.2.3" and "beta.1"; later
                // hyphens stay in the prerelease.
                var hyphenIndex = trimmed.IndexOf('-', 1);
                if (hyphenIndex >= 0)
                {
                    prerelease = trimmed.Substring(hyphenIndex + 1);
                    versionPart = trimmed.Substring(0, hyphenIndex);
                }

                var versionParts = versionPart.Split('.');
                if (versionParts.Length != 3)
                {
                    _isValid = false;
                    return; // it can not be valid
                }

                Major = int.Parse(versionParts[0]);
                Minor = int.Parse(versionParts[1]);
                Patch = int.Parse(versionParts[2]);
                _prerelease = prerelease;
                _isValid = true;
            }
            catch
            {
                _isValid = false;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"></see> that represents this version.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Original;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PluginVersion);
        }

        public bool Equals(PluginVersion other)
        {
            if (other is null)
            {
                return false;
            }

            if (Major != other.Major || Minor != other.Minor || Patch != other.Patch)
            {
                return false;
            }

            // Prerelease is compared case-insensitively, so "1.0.0-RC" equals "1.0.0-rc". IsValid
            // is not part of equality, so invalid versions with zero numbers and no prerelease
            // compare equal.
            return string.Equals(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + Major.GetHashCode();
                hash = hash * 23 + Minor.GetHashCode();
                hash = hash * 23 + Patch.GetHashCode();
                if (Prerelease != null)
                {
                    // Lower-casing keeps the hash consistent with the case-insensitive Equals.
                    hash = hash * 23 + Prerelease.ToLowerInvariant().GetHashCode();
                }

                return hash;
            }
        }

        public int CompareTo(PluginVersion other)
        {
            if (other is null)
            {
                return 1;
            }

            int result = Major.CompareTo(other.Major);
            if (result != 0) return result;

            result = Minor.CompareTo(other.Minor);
            if (result != 0) return result;

            result = Patch.CompareTo(other.Patch);
            if (result != 0) return result;

            // Stable versions are greater than prerelease ones with same numbers
            if (Prerelease == null && other.Prerelease != null) return 1;
            if (Prerelease != null && other.Prerelease == null) return -1;
            // Prerelease tags are compared as one whole ordinal string, not per dot-separated
            // identifier, so "beta.10" sorts before "beta.2".
            if (Prerelease != null && other.Prerelease != null)
            {
                return string.Compare(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
            }

            return 0;
        }

        public static bool operator ==(PluginVersion left, PluginVersion right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(PluginVersion left, PluginVersion right)
        {
            return !(left == right);
        }

        public static bool operator <(PluginVersion left, PluginVersion right)
        {
            // A null left operand is never less or greater than anything. A null right operand is
            // treated as smaller than any instance.
            return left is null ? false : left.CompareTo(right) < 0;
        }

        public static bool operator >(PluginVersion left, PluginVersion right)
        {
            return left is null ? false : left.CompareTo(right) > 0;
        }

        public static bool operator <=(PluginVersion left, PluginVersion right)
        {
            // <= and >= are built from == and < or >, so two nulls count as equal here.
            return left == right || left < right;
        }

        public static bool operator >=(PluginVersion left, PluginVersion right)
        {
            return left == right || left > right;
        }
    }
}
