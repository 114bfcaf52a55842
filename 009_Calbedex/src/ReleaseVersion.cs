/*
 * Parses and compares release numbers of the form major.minor, keeping the original text as its
 * label. Comparison is numeric on major, then minor, so 1.10 is later than 1.9, and 1.05 equals
 * 1.5.
 */
using System;

internal sealed class ReleaseVersion : IComparable
{
    private string label;
    private int number;
    private int minor;

    /// <summary>
    /// Accepts exactly one dot; the parts are read as the major and the minor number, which are
    /// compared in that order.
    /// </summary>
    public ReleaseVersion(string text)
    {
        try
        {
            string[] parts = text.Split('.');
            if (parts.Length != 2)
            {
                throw new ArgumentException();
            }

            number = int.Parse(parts[0]);
            minor = int.Parse(parts[1]);
            label = text;
        }
        catch
        {
            // Every failure above, including null text, a wrong part count and the exception
            // thrown for it, or a part that is not a valid int, becomes an ArgumentException whose
            // message begins with the text.
            throw new ArgumentException(text + StringTable.kjf(1874133090));
        }
    }

    private static int Compare(ReleaseVersion left, ReleaseVersion right)
    {
        return left.number != right.number
            ? left.number.CompareTo(right.number)
            : left.minor.CompareTo(right.minor);
    }

    public static bool operator <(ReleaseVersion left, ReleaseVersion right)
    {
        return Compare(left, right) < 0;
    }

    public static bool operator >(ReleaseVersion left, ReleaseVersion right)
    {
        return Compare(left, right) > 0;
    }

    public static bool operator <=(ReleaseVersion left, ReleaseVersion right)
    {
        return Compare(left, right) <= 0;
    }

    public static bool operator >=(ReleaseVersion left, ReleaseVersion right)
    {
        return Compare(left, right) >= 0;
    }

    public string GetLabel()
    {
        return label;
    }

    public int CompareTo(object obj)
    {
        ReleaseVersion other = obj as ReleaseVersion;
        return Compare(this, other);
    }

    /// <summary>
    /// Lets a string stand where a ReleaseVersion is expected, such as an operand of the comparison
    /// operators; invalid text throws ArgumentException.
    /// </summary>
    public static implicit operator ReleaseVersion(string text)
    {
        return new ReleaseVersion(text);
    }

    public override string ToString()
    {
        return label;
    }
}
