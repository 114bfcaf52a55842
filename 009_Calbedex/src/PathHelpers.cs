using System;
using System.IO;
using System.Linq;

internal static class PathHelpers
{
    /// <summary>
    /// For null text this throws. For empty text it reports false with a null hit.
    /// </summary>
    public static bool TryFindControlChar(string text, out char? firstHit)
    {
        if (text.Any(new Func<char, bool>(char.IsControl)))
        {
            firstHit = new char?(
                text.First(new Func<char, bool>(char.IsControl)));
            return true;
        }
        firstHit = null;
        return false;
    }

    public static bool HasControlChar(string text)
    {
        return PathHelpers.TryFindControlChar(text, out _);
    }

    public static string GetBaseName(string filepath)
    {
        string result = filepath;
        if (Path.HasExtension(filepath))
        {
            int num = filepath.LastIndexOf('.');
            // An extension whose first character is a space is not treated as an extension, so the
            // full path is returned unchanged. The length test is always false, because a dot
            // found by HasExtension is followed by at least one character.
            if (filepath.Length <= num || filepath[num + 1] != ' ')
            {
                result = Path.GetFileNameWithoutExtension(filepath);
            }
        }
        return result;
    }

    public static string ReplaceExtension(string inputFilePath, string extension)
    {
        // A null extension removes the extension from the path.
        return Path.ChangeExtension(inputFilePath, extension);
    }
}
