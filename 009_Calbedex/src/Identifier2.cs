/*
 * Wraps a long as a value-type identifier that converts implicitly to and from long, parses and
 * formats with the invariant culture, and compares and hashes by the wrapped number.
 */
using System;
using System.Globalization;

public struct Identifier2 : IEquatable<Identifier2>, IComparable<Identifier2>, IComparable
{
    /// <summary>
    /// A default identifier, or one from a failed TryParse, wraps 0.
    /// </summary>
    private long value;

    // Ids of the upload window's own properties (see CustomPropertyId).
    public static readonly Identifier2 IfcModelConfig = -998L;
    public static readonly Identifier2 ActiveView = -997L;
    public static readonly Identifier2 Boxxe_FileCategory = -996L;
    public static readonly Identifier2 SyncedDate = -995L;
    public static readonly Identifier2 Discipline = -994L;
    public static readonly Identifier2 SubDiscipline = -993L;
    public static readonly Identifier2 Calbedex_FileName = -991L;

    public Identifier2(long value)
    {
        this.value = value;
    }

    public static implicit operator Identifier2(long value)
    {
        return new Identifier2(value);
    }

    public static implicit operator long(Identifier2 identifier)
    {
        return identifier.value;
    }

    public override string ToString()
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public long GetValue()
    {
        return value;
    }

    public override bool Equals(object obj)
    {
        if (obj is Identifier2)
        {
            Identifier2 other = (Identifier2)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public static bool TryParse(string text, out Identifier2 result)
    {
        long parsed;
        // NumberStyles.Integer accepts surrounding whitespace and a leading sign but no group
        // separators, so " -5 " parses to -5 and "1,000" fails.
        bool success = long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed);
        result = success ? new Identifier2(parsed) : default(Identifier2);
        return success;
    }

    public static Identifier2 Parse(string text)
    {
        long parsed;
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
        {
            return new Identifier2(parsed);
        }
        // The message embeds the rejected text.
        throw new ArgumentException(typeof(Identifier2).Name + StringTable.kjf(1874181732) + text + StringTable.kjf(1874106913));
    }

    public static Identifier2? ParseOrNull(string text)
    {
        // Blank text and one fixed sentinel string yield null; any other non-numeric text still
        // throws from Parse.
        if (string.IsNullOrWhiteSpace(text) || text == StringTable.kjf(1874084245))
        {
            return null;
        }
        return Parse(text);
    }

    public bool Equals(Identifier2 other)
    {
        return value == other.value;
    }

    public int CompareTo(Identifier2 other)
    {
        // Ordering follows the long values, so SyncedDate (-995) sorts after ActiveView (-997).
        return ((long)this).CompareTo((long)other);
    }

    public int CompareTo(object obj)
    {
        // A null object sorts before every identifier.
        if (obj == null)
        {
            return 1;
        }

        // Only boxed Identifier2 values pass; a boxed long throws here despite the implicit
        // conversion.
        Identifier2? other = obj as Identifier2?;
        if (!other.HasValue)
        {
            throw new ArgumentException(StringTable.kjf(1874181690) + obj.ToString());
        }
        return ((long)this).CompareTo((long)other.Value);
    }
}
