/*
 * Opens an embedded resource of the executing assembly by substring match on the manifest resource
 * names. Exactly one name must contain the given path, so a fragment must be specific enough to
 * pick a single resource.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;

internal sealed class EmbeddedResources
{
    public static Stream OpenEmbeddedResource(string path)
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        // Contains makes this a substring test, so a short path can match several resource names.
        List<string> source = (from s in executingAssembly.GetManifestResourceNames()
                               where s.Contains(path)
                               select s).ToList();
        if (!source.Any())
        {
            throw new IOException("Resource file - " + path + " - not foun");
        }
        // Several matches throw rather than picking one arbitrarily.
        if (source.Count != 1)
        {
            throw new IOException("resource need exactlly one match" + path + " - not foun");
        }
        string name = source.FirstOrDefault();
        return executingAssembly.GetManifestResourceStream(name);
    }
}
