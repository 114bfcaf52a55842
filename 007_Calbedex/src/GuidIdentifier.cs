/*
 * Wraps a Guid as its standard string form and compares ids by that string. Parsing normalizes any
 * format Guid.TryParse accepts, so braced or uppercase input equals the plain form of the same
 * Guid. A default instance holds null, prints as empty and is never valid.
 */
using System;
using System.Collections.Generic;

public struct GuidIdentifier : IEquatable<GuidIdentifier>
{
    private readonly string _value;

    public GuidIdentifier(Guid guid)
    {
        // Guid.ToString gives lowercase hyphenated digits, the only form stored by construction.
        this._value = guid.ToString();
    }

    public override string ToString()
    {
        return this._value ?? string.Empty;
    }

    public static bool TryParse(string value, out GuidIdentifier result)
    {
        if (Guid.TryParse(value, out Guid guidResult))
        {
            result = new GuidIdentifier(guidResult);
            return true;
        }
        // A default result has a null value, so IsValid is false.
        result = default;
        return false;
    }

    /// <summary>
    /// Keeps input order in both lists; each string lands in exactly one of them.
    /// </summary>
    public static void ParseAll(List<string> fileMappingIds, out List<GuidIdentifier> validFileMappingIds, out List<string> invalidFileMappingIds)
    {
        string fileMappingId_s = default;
        validFileMappingIds = new List<GuidIdentifier>(fileMappingIds.Count);
        invalidFileMappingIds = new List<string>();
        foreach (string fileMappingId in fileMappingIds)
        {
            fileMappingId_s = fileMappingId;
            if (TryParse(fileMappingId_s, out GuidIdentifier parsedId))
            {
                validFileMappingIds.Add(parsedId);
                continue;
            }
            invalidFileMappingIds.Add(fileMappingId_s);
        }
    }

    public bool Equals(GuidIdentifier other)
    {
        // Ordinal comparison; two default values are equal, but a default never equals a
        // constructed one.
        return string.Equals(this._value, other._value, StringComparison.Ordinal);
    }

    public override bool Equals(object obj)
    {
        if (obj is GuidIdentifier other)
        {
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return (this._value ?? string.Empty).GetHashCode();
    }

    public static bool operator ==(GuidIdentifier left, GuidIdentifier right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(GuidIdentifier left, GuidIdentifier right)
    {
        return !left.Equals(right);
    }

    public static GuidIdentifier Empty()
    {
        return new GuidIdentifier(Guid.Empty);
    }

    public bool IsValid
    {
        get
        {
            if (string.IsNullOrEmpty(this._value))
            {
                return false;
            }
            return Guid.TryParse(this._value, out _);
        }
    }
}
