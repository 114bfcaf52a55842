/*
 * Sets up assembly loading for the plugin. Every non-dynamic assembly load in the AppDomain is
 * logged. InstallAssemblyResolver reads AssemblyData.json from beside the executing assembly,
 * using FileHandler and JSONHandler, into a dictionary keyed by simple assembly name. Only a
 * non-empty manifest leads to RegisterAssemblyResolverEvents, whose handler serves each matching
 * request from the same-named DLL in the plugin directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

internal static class AssemblyResolver
{
    public static void InstallAssemblyResolver()
    {
        // The load logger is attached before the manifest is read, so it still runs when resolver
        // setup later returns early.
        AppDomain.CurrentDomain.AssemblyLoad += (_, args) =>
        {
            try
            {
                if (args.LoadedAssembly != null)
                {
                    //Debugging data - might reveal multiple assemblies loaded. 
                    var assembly = args.LoadedAssembly.GetName();
                    // Dynamic assemblies have no file on disk, so their Location is not read. The
                    // empty catch keeps a logging failure from surfacing inside the runtime's load
                    // event.
                    if (!args.LoadedAssembly.IsDynamic)
                    {
                        Logger.Info($"Assembly loaded: {assembly.Name}, Version: {assembly.Version}, Location: {args.LoadedAssembly.Location}", null);
                    }
                }
            }
            catch {}
        };

        try
        {
            string pluginDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(pluginDirectory))
            {
                Logger.Error("Failed to determine the plugin directory.", null);
                return;
            }
            string jsonPath = Path.Combine(pluginDirectory, "AssemblyData.json");


            if (string.IsNullOrEmpty(jsonPath))
            {
                Logger.Error("Failed to determine the plugin directory.", null);
                return;
            }

            // Get JSON of dependent libraries and versions
            string jsonData = FileHandler.ReadFileByPath(jsonPath);

            if (string.IsNullOrEmpty(jsonData))
            {
                Logger.Error("AssemblyData.json file is missing or empty.", null);
                return;
            }

            // An empty manifest installs no resolve handler at all.
            var versions = JSONHandler.DeserializeJSONDataFromString(jsonData);
            if (versions.Any())
                RegisterAssemblyResolverEvents(versions);
            
        }
        catch (Exception ex)
        {
            Logger.Error("Failed to initialize assembly resolver.", ex);
        }
    }

    // Add a self-resolver for the libraries listed in the manifest. 
    private static void RegisterAssemblyResolverEvents(Dictionary<string, AssemblyData> versions)
    {
        try
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var name = new AssemblyName(args.Name);
                // Returning null tells the runtime this handler has no answer, so other handlers
                // or the normal load failure take over.
                if (!versions.TryGetValue(name.Name, out var data))
                {
                    Logger.Debug($"Assembly {name?.Name} not in library manifest, skipping.", null);
                    // if we don't know anything about the library, then just carry on. 
                    return null;
                }

                try
                {
                    Logger.Debug($"Attempting to resolve {name?.Name} version {data?.Version}", null);

                    name.Version = data.Version;
                    // The token text is parsed into bytes by wrapping it in an AssemblyName
                    // display string.
                    name.SetPublicKeyToken(new AssemblyName($"PublicKeyToken={data.PublicKeyToken}").GetPublicKeyToken());
                    name.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                    string pluginDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    if (string.IsNullOrWhiteSpace(pluginDirectory)) throw new FileNotFoundException ("Failed to locate plugin assembly directory.");
                    var libraryAssembly = Assembly.LoadFrom(Path.Combine(pluginDirectory, $"{name.Name}.dll"));
                    Logger.Info($"Successfully resolved assembly: {args.Name}, Version: {name.Version}", null);
                    return libraryAssembly;
                }
                catch (Exception ex)
                {
                    // A load error is logged and null returned, so a failing manifest entry ends
                    // the same way as an unknown name.
                    Logger.Error($"An error occured trying to resolve : {name?.Name}, Version: {data.Version} ", ex);
                    return null;
                }
            };
        }
        catch (Exception ex)
        {
            Logger.Error("Failed to register assembly resolver events.", ex);
        }
        
    }
}
