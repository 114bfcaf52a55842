/*
 * Offers small filename helpers. They scan a name for characters from a fixed control-character
 * set, take the text after the last dot, and remove or replace an extension through
 * System.IO.Path.
 */
using System;
using System.Collections.Generic;
using System.IO;

static class PathUtils
{
    private static HashSet<char> IllegalChars = new HashSet<char>
    {
        '\0', '\u0001', '\u0002', '\u0005', '\a', '\b', '\t', '\n',
        '\v', '\f', '\r', '\u0013', '\x1a', '\x1b', '\x1d', '\x1f'
    };

    public static bool TryFindControlChar(string fileNameWithExtension, out char? illegalChar)
    {
        foreach (char c in fileNameWithExtension)
        {
            // Uppercasing leaves these control characters unchanged, so a match means c itself is
            // in the set. The first match is reported and the scan stops. A null name throws when
            // the loop starts.
            if (IllegalChars.Contains(char.ToUpper(c)))
            {
                illegalChar = c;
                return true;
            }
        }
        illegalChar = null;
        return false;
    }

    public static bool ContainsControlChar(string fileNameToTest)
    {
        return TryFindControlChar(fileNameToTest, out char? ignore);
    }

    public static string GetLastDotSegment(string value)
    {
        if (value != null && value.Length > 0)
        {
            // For "a.b.c" the last part is "c". With no dot the whole string comes back, and a
            // trailing dot, as in "a.", gives an empty string.
            var parts = value.Split(new[] { '.' });
            if (parts.Length != 0)
                return parts[parts.Length - 1];
        }

        return string.Empty;
    }

    public static string StripExtension(string filename)
    {
        // Remove extension if exists
        var filenameWithoutExtension = filename;
        if (filenameWithoutExtension != null && Path.HasExtension(filenameWithoutExtension))
        {
            var lastDot = filename.LastIndexOf('.');
            // The extension is dropped only when the character after the last dot isn't a space,
            // so "report. final" comes back unchanged. A null filename passes through as null.
            if(filenameWithoutExtension.Length <= lastDot || filenameWithoutExtension[lastDot+1] != ' ')
                filenameWithoutExtension = Path.GetFileNameWithoutExtension(filenameWithoutExtension);
        }

        return filenameWithoutExtension;
    }

    public static string ChangeFileExtension(string fileName, string newExtension)
    {
        return Path.ChangeExtension(fileName, newExtension);
    }
}
