/*
 * Parses and compares version strings of the form major.minor, keeping the original text for
 * display.
 */
using System;

/// <summary>
/// Two-part version compared by the major and then the minor number.
/// </summary>
sealed class ReleaseVersion : IComparable
{
    private string _version;
    private int _value;
    private int _minor;

    public ReleaseVersion(string version)
    {
        try
        {
            // A null string fails in Split, and text with other than two parts or with non-integer
            // parts fails here. Every failure becomes the same ArgumentException with the usage
            // message.
            string[] parts = version.Split('.');
            if (parts.Length != 2)
            {
                throw new ArgumentException();
            }

            // The major and the minor number are kept apart, so "2.0" compares above "1.10".
            _value = int.Parse(parts[0]);
            _minor = int.Parse(parts[1]);
            _version = version;
        }
        catch
        {
            throw new ArgumentException(version + " is an invalid version string; must have the form: 1.0");
        }
    }

    private static int Compare(ReleaseVersion a, ReleaseVersion b)
    {
        return a._value != b._value ? a._value.CompareTo(b._value) : a._minor.CompareTo(b._minor);
    }

    public static bool operator <(ReleaseVersion a, ReleaseVersion b)
    {
        return Compare(a, b) < 0;
    }

    public static bool operator >(ReleaseVersion a, ReleaseVersion b)
    {
        return Compare(a, b) > 0;
    }

    /// <summary>
    /// Ordering is numeric, so "1.0" &lt;= "1.00" is true, while == is not overloaded and still
    /// compares references.
    /// </summary>
    public static bool operator <=(ReleaseVersion a, ReleaseVersion b)
    {
        return Compare(a, b) <= 0;
    }

    public static bool operator >=(ReleaseVersion a, ReleaseVersion b)
    {
        return Compare(a, b) >= 0;
    }

    public string GetText()
    {
        return _version;
    }

    public int CompareTo(object obj)
    {
        return Compare(this, obj as ReleaseVersion);
    }

    /// <summary>
    /// Lets a string be used wherever a ReleaseVersion is expected; invalid text throws the
    /// constructor's ArgumentException.
    /// </summary>
    public static implicit operator ReleaseVersion(string stringValue)
    {
        return new ReleaseVersion(stringValue);
    }

    /// <summary>
    /// Returns the text as given, so "1.00" stays "1.00" although it compares equal to "1.0".
    /// </summary>
    public override string ToString()
    {
        return _version;
    }
}
