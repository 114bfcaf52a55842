/*
 * Represents a plugin version of the form major.minor.patch with an optional prerelease tag, built
 * either from numbers or by parsing text. Parsing never throws: text that does not split into
 * three integers, including null or empty input, yields an instance with IsValid false that keeps
 * the text as Original. Equality, hashing and ordering read only the three numbers and the
 * prerelease tag, with the tag matched case-insensitively, so neither validity nor the original
 * text affects comparisons.
 */
using System;
using System.Runtime.CompilerServices;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    public sealed class PluginVersion : IEquatable<PluginVersion>, IComparable<PluginVersion>
    {
        /// <summary>
        /// Text the version was built from; it is null only after the parameterless constructor,
        /// which leaves every field at its default.
        /// </summary>
        private readonly string _original;
        private readonly bool _isValid;

        public readonly int Major;
        public readonly int Minor;
        public readonly int Patch;
        private readonly string _prerelease;
        /// <summary>
        /// Major, Minor and Patch stay at zero, so an instance made here equals new
        /// PluginVersion(0, 0, 0) even though it is invalid.
        /// </summary>
        public PluginVersion()
        {
            _isValid = false;
        }

        public PluginVersion(int major, int minor, int patch, string prerelease = null)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            _prerelease = prerelease;
            _isValid = true;
            // Rebuilds the text form, e.g. (1, 2, 3, "rc1") gives "1.2.3-rc1" and (1, 2, 3) gives
            // "1.2.3".
            _original = prerelease == null ?
                $"{major}.{minor}.{patch}" :
                $"{major}.{minor}.{patch}-{prerelease}";
        }

        public PluginVersion(string version)
        {
            // Null is stored as empty text; the Trim call below then throws, and the catch marks
            // the instance invalid.
            _original = version ?? string.Empty;
            try {
                var trimmed = version.Trim();
                string versionString = trimmed;
                string prerelease = null;
                
                // The search starts at index 1, so a leading dash stays in the number part, and
                // for empty input this call throws and the catch marks it invalid. Example:
                // "1.2.3-beta.1" gives prerelease "beta.1" and number part "1.2.3".
                var dashIndex = versionString.IndexOf('-', 1);
                if (dashIndex >= 0) {
                    prerelease = versionString.Substring(dashIndex + 1);
                    versionString = versionString.Substring(0, dashIndex);
                }
                
                var parts = versionString.Split('.');
                if (parts.Length != 3) {
                    _isValid = false;
                    return;
                }
                
                // A part that is not an integer makes int.Parse throw, and the catch turns that
                // into an invalid instance.
                Major = int.Parse(parts[0]);
                Minor = int.Parse(parts[1]);
                Patch = int.Parse(parts[2]);
                _prerelease = prerelease;
                _isValid = true;
            }
            catch {
                _isValid = false;
            }
        }

        public string Original => _original;

        public bool IsValid => _isValid;

        public string Prerelease => _prerelease;

        public override string ToString() => Original;

        public override bool Equals(object obj) => Equals(obj as PluginVersion);

        public bool Equals(PluginVersion other)
        {
            if (other is null) return false;
            return Major == other.Major &&
            Minor == other.Minor &&
            Patch == other.Patch &&
            string.Equals(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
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
                    hash = hash * 23 + Prerelease.ToLowerInvariant().GetHashCode();
                return hash;
            }
        }

        public int CompareTo(PluginVersion other)
        {
            if (other is null) return 1;

            var result = Major.CompareTo(other.Major);
            if (result != 0) return result;

            result = Minor.CompareTo(other.Minor);
            if (result != 0) return result;

            result = Patch.CompareTo(other.Patch);
            if (result != 0) return result;

            // When the numbers are equal, a release sorts after any prerelease, so 1.2.3 is
            // greater than 1.2.3-beta.
            if (Prerelease == null && other.Prerelease != null) return 1;
            if (Prerelease != null && other.Prerelease == null) return -1;
            if (Prerelease != null && other.Prerelease != null)
                return string.Compare(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);

            return 0;
        }

        public static bool operator ==(PluginVersion left, PluginVersion right) 
            => left is null ? right is null : left.Equals(right);

        public static bool operator !=(PluginVersion left, PluginVersion right) 
            => !(left == right);

        /// <summary>
        /// A null left operand is never less or greater; a null right operand makes CompareTo
        /// return 1.
        /// </summary>
        public static bool operator <(PluginVersion left, PluginVersion right) 
            => left is null ? false : left.CompareTo(right) < 0;

        public static bool operator >(PluginVersion left, PluginVersion right) 
            => left is null ? false : left.CompareTo(right) > 0;

        public static bool operator <=(PluginVersion left, PluginVersion right) 
            => left == right || left < right;

        public static bool operator >=(PluginVersion left, PluginVersion right) 
            => left == right || left > right;
    }
}
