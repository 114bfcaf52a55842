/*
 * Reads a file's text, removes two configured substrings and wraps the result between a configured
 * prefix and suffix. A missing file or a failed read gives an empty string.
 */
using System;
using System.IO;

static internal class FileTextReader
{
    public static string ReadFileText(string text)
    {
        try
        {
            if (File.Exists(text) == false)
            {
                string value = string.Empty;

                return value;
            }

            string jsonText = File.ReadAllText(text);

            string newJsonText = jsonText.Replace(ResourceStringLoader.LookupString(1372548318), string.Empty);
            newJsonText = newJsonText.Replace(ResourceStringLoader.LookupString(1372548265), string.Empty);
            return ResourceStringLoader.LookupString(1372548229) + newJsonText + ResourceStringLoader.LookupString(1372548208);
        }
        catch (Exception ex)
        {
            // A read failure is logged with the path and then falls through to the same empty
            // result as a missing file, so the return value cannot tell the two cases apart.
            FileLogger.Error(ResourceStringLoader.LookupString(1372548194) + text + ResourceStringLoader.LookupString(1372548166), ex);
        }

        return string.Empty;
    }
}
