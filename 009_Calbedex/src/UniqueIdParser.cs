using System;
using System.IO;

internal static class UniqueIdParser
{
    public static string ReadFileText(string path)
    {
        // The value returned is an id computed from the file's contents. The stream is closed
        // after hashing, even if hashing throws.
        using (FileStream stream = File.OpenRead(path))
        {
            return HashUtility.ComputeIdFromStream(stream);
        }
    }

    public static string ExtractId(string fileName)
    {
        // The name must have more than 36 characters with '_' at index 36, or this throws. For
        // example, a 36-character id followed by "_sheet.pdf" returns only those first 36
        // characters.
        if (fileName.Length <= 36 || fileName[36] != '_')
        {
            throw new Exception(StringTable.Get(1874124097) + fileName + StringTable.Get(1874124144));
        }
        return fileName.Substring(0, 36);
    }
}
