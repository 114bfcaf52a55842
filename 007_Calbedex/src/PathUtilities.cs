using System.Linq;
using ExportStatus = Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus;

internal static class PathUtilities
{
    /// <summary>
    /// Returns the first control character found in the string, or null. A null string throws.
    /// </summary>
    public static bool FindControlCharacter(string stringToCheck, out char? invalidCharacter)
    {
        if (stringToCheck.Any(char.IsControl))
        {
            invalidCharacter = stringToCheck.First(char.IsControl);
            return true;
        }

        invalidCharacter = null;
        return false;
    }

    public static bool HasControlCharacter(string stringToCheck)
    {
        return FindControlCharacter(stringToCheck, out _);
    }

    /// <summary>
    /// A dot followed by a space is not treated as an extension marker, so "Level. 1" keeps its
    /// full text.
    /// </summary>
    public static string StripExtension(string name)
    {
        string nameWithoutExtension = name;
        if (System.IO.Path.HasExtension(name))
        {
            int num = name.LastIndexOf('.');
            if ((name.Length <= num) || !(name[num + 1] == ' '))
            {
                nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(name);
            }
        }

        return nameWithoutExtension;
    }

    /// <summary>
    /// Uses Path.ChangeExtension rules: a null extension removes the existing extension.
    /// </summary>
    public static string ReplaceExtension(string fileName, string fileGPPExporter)
    {
        return System.IO.Path.ChangeExtension(fileName, fileGPPExporter);
    }
}
