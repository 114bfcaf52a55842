/*
 * Parses an XML configuration manifest into a map from assembly name to its public key token and
 * binding-redirect target version. XmlSerializer turns the text into a ConfigurationRoot, and the
 * assembly bindings of every configuration are flattened. Each dependentAssembly entry is then
 * checked and merged into the dictionary; when a name repeats, the highest version wins. Any
 * exception is logged, and whatever had been collected by then is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

internal static class AssemblyCatalog
{
    #region PUBLIC METHODS AND PROPERTIES

    public static Dictionary<string, PluginInfo2> ReadAssemblyVersions(string manifestXml)
    {
        /*
        the manifest contains the following information per referenced dll we need:
        <dependentAssembly xmlns="urn:schemas-microsoft-com:asm.v1">
            <assemblyIdentity name="Microsoft.VisualStudio.StaticAnalysis.CSharp" publicKeyToken="0738eb9f132ed756" culture="neutral" />
            <bindingRedirect oldVersion="0.0.0.0-15.0.0.0" newVersion="15.0.0.0" />
        </dependentAssembly>
        */
        var dlls = new Dictionary<string, PluginInfo2>();
        try
        {
            var reader = new StringReader(manifestXml);
            List<DependentAssembly> configurations = ((ConfigurationRoot)new XmlSerializer(typeof(ConfigurationRoot)).Deserialize(reader)).Configurations;

            // Configurations without a runtime section or bindings list are filtered out first, so
            // SelectMany never sees a null inner list.
            var bindings = configurations
                .Where(c => c?.Runtime?.AssemblyBindings != null)
                .SelectMany(c => c?.Runtime?.AssemblyBindings)
                .ToList();

            foreach (var binding in bindings)
            {
                foreach (var entry in binding.DependentAssemblies)
                {
                    if (entry?.AssemblyIdentity == null)
                        continue;

                    string name = entry.AssemblyIdentity?.Name;
                    string publicKeyToken = entry.AssemblyIdentity?.PublicKeyToken;
                    // A malformed version string makes new Version throw, which jumps to the catch
                    // below; later entries are then not read, and only those already added are
                    // returned.
                    Version version = !string.IsNullOrEmpty(entry.BindingRedirect?.NewVersion)
                        ? new Version(entry.BindingRedirect.NewVersion)
                        : null;

                    // Entries missing a name, token or redirect version are skipped rather than
                    // stored with partial data.
                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(publicKeyToken) || version == null)
                        continue;

                    if (dlls.ContainsKey(name))
                    {
                        FileLogger.Warn(StringTable.Get(1874106904) + name + StringTable.Get(1874106913), null);
                        if (dlls[name].Version < version)
                        {
                            dlls[name] = new PluginInfo2(publicKeyToken, version);
                        }
                    }
                    else
                    {
                        FileLogger.Trace(string.Format(StringTable.Get(1874106840), name, version), null);
                        dlls.Add(name, new PluginInfo2(publicKeyToken, version));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874106848), ex);
        }
        // Never null: the result is empty when parsing fails before any entry is added.
        return dlls;
    }

    #endregion
}
