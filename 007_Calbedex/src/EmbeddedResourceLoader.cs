/*
 * Opens an embedded resource of the running assembly by file name, requiring exactly one manifest
 * resource name to match.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class EmbeddedResourceLoader
{
    public static Stream OpenEmbeddedResource(string resourceFileName)
    {
        var assembly = Assembly.GetExecutingAssembly();
        var completeResourceNames = assembly.GetManifestResourceNames().Where(
            delegate (string name)
            {
                // A name matches if it ends with the looked-up prefix plus the file name, or
                // equals the file name, ignoring case.
                var predicateName = ResourceStringLoader.LookupString(1372527539) + resourceFileName;
                return name.EndsWith(predicateName, StringComparison.OrdinalIgnoreCase) 
                       || name.Equals(resourceFileName, StringComparison.OrdinalIgnoreCase);
            }).ToList();
        if (!completeResourceNames.Any())
            throw new IOException(ResourceStringLoader.LookupString(1372469590) + resourceFileName + ResourceStringLoader.LookupString(1372531557));

        // Several matches throw instead of picking one.
        if (completeResourceNames.Count != 1)
            throw new IOException(ResourceStringLoader.LookupString(1372469565) + resourceFileName + ResourceStringLoader.LookupString(1372531557));

        var complete_Name = completeResourceNames.FirstOrDefault();
        // The caller owns the returned stream.
        return assembly.GetManifestResourceStream(complete_Name);
    }
}
