using System;
using System.Collections.Generic;

/// <summary>
/// Holds a GUID as its string form; a default instance has a null value, which ToString and
/// GetHashCode treat as empty.
/// </summary>
public struct Identifier : IEquatable<Identifier>
{
    private readonly string value;

    public Identifier(Guid guid)
    {
        value = guid.ToString();
    }

    public override string ToString()
    {
        return value ?? string.Empty;
    }

    /// <summary>
    /// Any GUID form Guid.TryParse accepts is stored re-rendered by Guid.ToString, so different
    /// input spellings of the same GUID compare equal.
    /// </summary>
    public static bool TryParse(string serialize, out Identifier uniqueId)
    {
        if (Guid.TryParse(serialize, out Guid guid))
        {
            uniqueId = new Identifier(guid);
            return true;
        }
        uniqueId = default(Identifier);
        return false;
    }

    /// <summary>
    /// Input order is kept in both outputs; a null list throws.
    /// </summary>
    public static void ParseMany(List<string> idStrings, out List<Identifier> validIds, out List<string> invalidIdStrings)
    {
        string text = null;
        validIds = new List<Identifier>(idStrings.Count);
        invalidIdStrings = new List<string>();
        foreach (string idString in idStrings)
        {
            text = idString;
            Identifier uniqueId = default(Identifier);
            if (TryParse(text, out uniqueId))
            {
                validIds.Add(uniqueId);
            }
            else
            {
                invalidIdStrings.Add(text);
            }
        }
    }

    public bool Equals(Identifier other)
    {
        string text = value;
        Identifier otherId = other;
        // Ordinal compare of the stored text; a default instance equals only another default
        // instance, not Empty().
        return string.Equals(text, otherId.value, StringComparison.Ordinal);
    }

    public override bool Equals(object obj)
    {
        if (obj is Identifier)
        {
            Identifier other = (Identifier)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return (value ?? string.Empty).GetHashCode();
    }

    public static bool operator ==(Identifier left, Identifier right)
    {
        Identifier other = right;
        return left.Equals(other);
    }

    public static bool operator !=(Identifier left, Identifier right)
    {
        Identifier other = right;
        return !left.Equals(other);
    }

    public static Identifier Empty()
    {
        return new Identifier(Guid.Empty);
    }

    /// <summary>
    /// False for a default instance; Empty() holds a parseable all-zero GUID and so counts as
    /// valid.
    /// </summary>
    public bool IsValid
    {
        get
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Guid.TryParse(value, out Guid _);
            }
            return false;
        }
    }
}
