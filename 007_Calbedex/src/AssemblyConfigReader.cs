using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Shared.AssemblyConfig;

/// <summary>
/// Reads binding redirects into a map from assembly name to public key token and redirect version.
/// </summary>
internal static class AssemblyConfigReader
{
    // Parses app.config XML and projects it into assembly-version mappings
    public static Dictionary<string, NamedVersion> ParseBindings(string xmlText)
    {
        StringReader stringReader;
        Dictionary<string, NamedVersion> dictionary = new Dictionary<string, NamedVersion>();
        // Any parse or version-format failure is logged and swallowed; the caller then gets
        // whatever entries were collected before the failure, possibly none.
        try
        {
            stringReader = new StringReader(xmlText);
            var root = (Root)new XmlSerializer(typeof(Root)).Deserialize(stringReader);
            // Configuration sections without a runtime or binding list are dropped before
            // flattening, so later loops need no null checks at that level.
            List<AssemblyBinding> bindings =
                root.Configuration.Where((Configuration cfg) =>
                    cfg?.Runtime?.AssemblyBindings != null).SelectMany((Configuration cfg) =>
                        cfg.Runtime.AssemblyBindings).ToList();

            foreach (AssemblyBinding binding in bindings)
            {
                foreach (DependentAssembly dependentAssembly in binding.DependentAssembly)
                {
                    // Entries without an identity are skipped.
                    if (dependentAssembly?.AssemblyIdentity == null) continue;

                    string name = dependentAssembly.AssemblyIdentity?.Name;
                    string publicKeyToken = dependentAssembly.AssemblyIdentity?.PublicKeyToken;
                    // A missing or empty redirect leaves the version null, which excludes the
                    // entry; a malformed string throws and ends parsing.
                    System.Version newVersion =
                        (!string.IsNullOrEmpty(dependentAssembly.BindingRedirect?.NewVersion))
                        ? new System.Version(dependentAssembly.BindingRedirect.NewVersion)
                        : null;

                    // Only entries with name, token and redirect version are recorded.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(publicKeyToken) && newVersion != null)
                    {
                        if (dictionary.ContainsKey(name))
                        {
                            FileLogger.Warn(ResourceStringLoader.LookupString(1372548156) + name + ResourceStringLoader.LookupString(1372549109), null);
                            if (dictionary[name].Version < newVersion)
                            {
                                // The replacing entry's token overwrites the earlier one along
                                // with the version.
                                dictionary[name] = new NamedVersion(publicKeyToken, newVersion);
                            }
                        }
                        else
                        {
                            FileLogger.Trace(string.Format(ResourceStringLoader.LookupString(1372549116), name, newVersion), null);
                            dictionary.Add(name, new NamedVersion(publicKeyToken, newVersion));
                        }
                    }
                }
            }
        }
        catch (Exception exception)
        {
            FileLogger.Error(ResourceStringLoader.LookupString(1372549044), exception);
        }
        return dictionary;
    }
}
