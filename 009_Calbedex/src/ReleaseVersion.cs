using System;

internal sealed class ReleaseVersion : IComparable
{
    private string label;
    private int number;

    /// <summary>
    /// Accepts exactly one dot; the parts are joined as digits, so "1.10" gives 110 and "11.0" also
    /// gives 110.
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

            number = int.Parse(parts[0] + parts[1]);
            label = text;
        }
        catch
        {
            // Any failure, including a null text, becomes an ArgumentException that carries the
            // text.
            throw new ArgumentException(text + StringTable.kjf(1874133090));
        }
    }

    public static bool operator <(ReleaseVersion left, ReleaseVersion right)
    {
        return left.number < right.number;
    }

    public static bool operator >(ReleaseVersion left, ReleaseVersion right)
    {
        return left.number > right.number;
    }

    public static bool operator <=(ReleaseVersion left, ReleaseVersion right)
    {
        return left.number <= right.number;
    }

    public static bool operator >=(ReleaseVersion left, ReleaseVersion right)
    {
        return left.number >= right.number;
    }

    public string GetLabel()
    {
        return label;
    }

    public int CompareTo(object obj)
    {
        ReleaseVersion other = obj as ReleaseVersion;
        // A null or non-ReleaseVersion argument throws a NullReferenceException here.
        return number.CompareTo(other.number);
    }

    /// <summary>
    /// A bad string throws during the implicit conversion, not later.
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
