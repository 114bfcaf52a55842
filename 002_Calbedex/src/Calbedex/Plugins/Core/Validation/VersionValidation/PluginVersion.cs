using System;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
    /// <summary>
     /// Lets you parse semantic versions compliant with semantic versioning.
     /// </summary>
     /// <remarks>See https://semver.org/ for more information on semantic versioning.</remarks>
    public sealed class PluginVersion : IEquatable<PluginVersion>, IComparable<PluginVersion>
    {
        private readonly string _original;
        private readonly bool _isValid;
        private readonly string _prerelease;

        /// <summary>
        /// Initializes a new instance of <see cref="PluginVersion"/> using the specified version.
        /// </summary>
        public PluginVersion()
        {
            // Major, Minor and Patch stay 0 and Original and Prerelease stay null, so an instance
            // made here compares equal to a parsed "0.0.0" even though it is invalid.
            _isValid = false;
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="PluginVersion"/> using the specified version.
        /// </summary>
        /// <param name="major">The major version of the release.</param>
        /// <param name="minor">The minor version of the release.</param>
        /// <param name="patch">The patch version of the release.</param>
        /// <param name="prerelease">The SemVer pre-release tag. (Just the pre-release tag, i.e. 'pre.1')</param>
        public PluginVersion(int major, int minor, int patch, string prerelease = null)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            _prerelease = prerelease;
            
            _isValid = true;
            
            // Rebuilds the text form so ToString matches a parsed version, e.g. (2, 1, 0, "pre.1")
            // gives "2.1.0-pre.1".
            _original = prerelease == null ? $"{major}.{minor}.{patch}" : $"{major}.{minor}.{patch}-{prerelease}";
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="PluginVersion"/> using the specified version.
        /// </summary>
        /// <param name="version">The version to parse.</param>
        public PluginVersion(string version) // for internal use only.
        {
            // Original is set before parsing so it holds the input even when parsing fails; a null
            // input becomes an empty string here, and the Trim below then throws and is caught as
            // invalid.
            _original = version ?? string.Empty;
            try
            {
                var v = version.Trim();
                
                string versionString = v;
                string prereleaseString = null;
                // The search starts at index 1, so a leading '-' is not taken as the pre-release
                // separator; only the first dash after that splits, e.g. "1.2.3-beta-2" gives the
                // tag "beta-2".
                var prereleaseIndex = v.IndexOf('-', 1);
                
                if (prereleaseIndex >= 0)
                {
                    prereleaseString = v.Substring(prereleaseIndex + 1);
                    versionString = v.Substring(0, prereleaseIndex);
                }
                
                var semverParts = versionString.Split('.');
                
                if (semverParts.Length != 3)
                {
                    _isValid = false;
                    return;
                }
                
                // int.Parse throws on text like "1.x.3" or on overflow; the catch turns that into
                // an invalid version, and numbers parsed before the failure keep their values.
                Major = int.Parse(semverParts[0]);
                Minor = int.Parse(semverParts[1]);
                Patch = int.Parse(semverParts[2]);
                _prerelease = prereleaseString;
                
                _isValid = true;
            }
            catch
            {
                _isValid = false;
            }
        }
        
        /// <summary>
        ///  Gets the original, un-parsed version string.
        /// </summary>
        public string Original => _original;

        /// <summary>
        /// Gets a value indicating whether the version could be parsed from its original representation by
        /// <see cref="PluginVersion(string)"/>. If it could not be parsed, all properties will be empty.
        /// </summary>
        public bool IsValid => _isValid;

        /// <summary>
        /// Gets the major version of the parsed SemVer.
        /// </summary>
        public readonly int Major;
        
        /// <summary>
        /// Gets the minor version of the parsed SemVer.
        /// </summary>
        public readonly int Minor;
        
        /// <summary>
        /// Gets the patch version of the parsed SemVer.
        /// </summary>
        public readonly int Patch;
        
        /// <summary>
        /// Gets the pre-release tag of the parsed SemVer.
        /// </summary>
        public string Prerelease => _prerelease;

        /// <summary>
        /// Returns the original string.
        /// </summary>
        public override string ToString()
        {
            return Original;
        }

        /// <summary>
        /// Compares another object with its SemVer for equality.
        /// </summary>
        /// <param name="obj">Another object, hopefully a <see cref="PluginVersion"/>.</param>
        /// <returns>A value indicating whether the two are equal in every respect.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as PluginVersion);
        }

        /// <summary>
        /// Gets whether the specified <see cref="PluginVersion"/> is equal to the current
        /// <see cref="PluginVersion"/>.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="PluginVersion"/> is equal to
        ///   the current <see cref="PluginVersion"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(PluginVersion other)
        {
            // Equality ignores Original and IsValid and compares the pre-release tag without
            // regard to case, so "1.0.0-RC" equals "1.0.0-rc".
            if (other is null) return false;

            return Major == other.Major && Minor == other.Minor && Patch == other.Patch &&
                   string.Equals(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + Major.GetHashCode();
                hash = hash * 23 + Minor.GetHashCode();
                hash = hash * 23 + Patch.GetHashCode();
                // The tag is lowered before hashing so that versions equal under the
                // case-insensitive comparison also hash the same; a null tag adds nothing.
                if (Prerelease != null) hash = hash * 23 + Prerelease.ToLowerInvariant().GetHashCode();
                return hash;
            }
        }

        /// <inheritdoc />
        public int CompareTo(PluginVersion other)
        {
            // A null other always sorts below this instance.
            if (other is null) return 1;
            
            int compareMajors = Major.CompareTo(other.Major);
            if (compareMajors != 0) return compareMajors;

            int compareMinors = Minor.CompareTo(other.Minor);
            if (compareMinors != 0) return compareMinors;

            int comparePatches = Patch.CompareTo(other.Patch);
            if (comparePatches != 0) return comparePatches;

            // A release without a tag ranks above the same numbers with a tag, e.g. 1.0.0 >
            // 1.0.0-beta.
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
                // Tags compare as ordinal text without regard to case and not part by part, so
                // "rc.10" sorts before "rc.2".
                return string.Compare(Prerelease, other.Prerelease, StringComparison.OrdinalIgnoreCase);
            }

            return 0;
        }
        
        /// <summary>
        /// Performs an equality check on two instances of <see cref="PluginVersion"/> to determine if the two objects
        /// are equal.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the objects are equal; otherwise <c>false</c>.</returns>
        public static bool operator ==(PluginVersion left, PluginVersion right)
        {
            // Two nulls are equal, and a null never equals a non-null version.
            if (left is null) return right is null;

            return left.Equals(right);
        }

        /// <summary>
        /// Performs an inequality check on two instances of <see cref="PluginVersion"/> to determine if the two objects
        /// are not equal.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the objects are not equal; otherwise <c>false</c>.</returns>
        public static bool operator !=(PluginVersion left, PluginVersion right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Performs an equality check on two instances of <see cref="PluginVersion"/> to determine if the left object
        /// is less than the right object.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the left is less than the right; otherwise <c>false</c>.</returns>
        public static bool operator <(PluginVersion left, PluginVersion right)
        {
            // A null left operand makes both < and > false, even when right is not null.
            if (left is null) return false;
            
            return left.CompareTo(right) < 0;
        }
        
        /// <summary>
        /// Performs an equality check on two instances of <see cref="PluginVersion"/> to determine if the left object
        /// is greater than the right object.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the left is greater than the right; otherwise <c>false</c>.</returns>
        public static bool operator >(PluginVersion left, PluginVersion right)
        {
            if (left is null) return false;
            
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Performs an equality check on two instances of <see cref="PluginVersion"/> to determine if the left object
        /// is less than or equal to the right object.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the left is less than or equal to the right; otherwise <c>false</c>.</returns>
        public static bool operator <=(PluginVersion left, PluginVersion right)
        {
            // Built from == and <, so null <= null is true and null <= a version is false.
            return left == right || left < right;
        }

        /// <summary>
        /// Performs an equality check on two instances of <see cref="PluginVersion"/> to determine if the left object
        /// is greater or equal to than the right object.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns>If <c>true</c> then the left is greater than or equal to the right; otherwise <c>false</c>.</returns>
        public static bool operator >=(PluginVersion left, PluginVersion right)
        {
            return left == right || left > right;
        }
    }
}
