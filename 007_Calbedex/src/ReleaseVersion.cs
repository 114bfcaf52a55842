using System;

/// <summary>
/// Two-part version compared by the integer formed from concatenating major and minor digits.
/// </summary>
sealed class ReleaseVersion : IComparable
{
    private string _version;
    private int _value;

    public ReleaseVersion(string version)
    {
        try
        {
            string[] parts = version.Split('.');
            if (parts.Length != 2)
            {
                throw new ArgumentException();
            }

            // Digits are joined, not weighted: "1.2" gives 12 and "1.10" gives 110, so "1.10"
            // compares above "2.0" (20).
            _value = int.Parse(parts[0] + parts[1]);
            _version = version;
        }
        catch
        {
            // Any failure, including a null string, a wrong part count or non-numeric parts, is
            // rethrown as ArgumentException with this message.
            throw new ArgumentException(version + " is an invalid version string; must have the form: 1.0");
        }
    }

    public static bool operator <(ReleaseVersion a, ReleaseVersion b)
    {
        return a._value < b._value;
    }

    public static bool operator >(ReleaseVersion a, ReleaseVersion b)
    {
        return a._value > b._value;
    }

    public static bool operator <=(ReleaseVersion a, ReleaseVersion b)
    {
        return a._value <= b._value;
    }

    public static bool operator >=(ReleaseVersion a, ReleaseVersion b)
    {
        return a._value >= b._value;
    }

    public string GetText()
    {
        return _version;
    }

    public int CompareTo(object obj)
    {
        // Throws if obj is null or not a ReleaseVersion, because the cast yields null.
        return _value.CompareTo((obj as ReleaseVersion)._value);
    }

    /// <summary>
    /// Lets a string be passed where a ReleaseVersion is expected; invalid text throws here.
    /// </summary>
    public static implicit operator ReleaseVersion(string stringValue)
    {
        return new ReleaseVersion(stringValue);
    }

    public override string ToString()
    {
        return _version;
    }
}
