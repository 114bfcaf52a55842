using System;
using System.IO;

internal static class FileHasher
{
    /// <summary>
    /// Computes a token from the contents of the file.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns>Hash of the contents of the file</returns>
    public static string HashFile(string filePath)
    {
        // The stream is disposed once the token is computed, so the file is not held open
        // afterwards.
        using (var fileStream = File.OpenRead(filePath))
        {
            return UrlSafeHasher.ComputeStreamToken(fileStream);
        }
    }

    /// <summary>
    /// Extracts the 36-character identifier that is followed by an underscore at the start of the given name.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static string ExtractGuidPrefix(string filePath)
    {
        // The identifier must fill the first 36 characters with an underscore right after it, so a
        // name of 36 characters or fewer, or one with any other character at that position,
        // throws.
        if (filePath.Length > 36 && filePath[36] == '_')
        {
            return filePath.Substring(0, 36);
        }
        else
        {
            throw new Exception(ResourceStringLoader.LookupString(1372531565) + filePath +
                ResourceStringLoader.LookupString(1372531548));
        }
    }
}
