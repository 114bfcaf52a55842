/*
 * Loads assemblies for the running program from its own folder. InitializeAssemblyLoading first
 * subscribes a logger to AppDomain.AssemblyLoad, then reads the runtime dependencies file next to
 * the executing assembly and builds a name-to-descriptor dictionary from it. If that dictionary
 * has entries, HandleProjectDependency registers an AssemblyResolve handler that loads a listed
 * assembly from the same folder by its simple name. Every failure is logged to FileLogger and
 * swallowed, so setup problems never throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.Client.Shared.Helpers;
using Calbedex.Plugins.Core.Shared;
using Newtonsoft.Json;

public static class AssemblyResolver
{
    public static void InitializeAssemblyLoading()
    {
        var appDomain = AppDomain.CurrentDomain;
        // Subscribed before any early return below, so assembly loads are logged even when
        // dependency setup fails.
        appDomain.AssemblyLoad += (sender, args) =>
        {
            try
            {
                if (args.LoadedAssembly != null)
                {
                    var assemblyName = args.LoadedAssembly.GetName();

                    // Dynamic assemblies have no file location and Assembly.Location throws for
                    // them, so only file-backed assemblies are logged.
                    if (!args.LoadedAssembly.IsDynamic)
                    {
                        FileLogger.Info(string.Format("Assembly has been loaded. Assembly name: '{0}'. Version: '{1}'. Location: '{2}'.",
                            assemblyName.Name, assemblyName.Version, args.LoadedAssembly.Location), null);
                    }
                }
            }
            catch
            {
            }
        };

        try
        {
            var executingAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Without the executing folder, neither the dependencies file nor the assembly files
            // can be located, so setup stops.
            if (string.IsNullOrEmpty(executingAssemblyPath))
            {
                FileLogger.Error("Cannot find current directory of assembly, which is necessity to resolve " +
                          "runtime dependencies.", null);
                return;
            }
            var runtimeLibrariesFilePath = Path.Combine(executingAssemblyPath, RuntimeDependencyHelper.RuntimeDependenciesFile);

            if (string.IsNullOrEmpty(runtimeLibrariesFilePath))
            {
                FileLogger.Error("Cannot locate runtime library file", null);
                return;
            }
            // An empty result means the file was missing or unreadable, and nothing can be
            // resolved.
            var text = StorageHelper.CheckRuntimeDependencies(runtimeLibrariesFilePath);

            if (string.IsNullOrEmpty(text))
            {
                FileLogger.Error("Cannot resolve assemblies, please ensure that basket.runtimedependencies.json is placed" +
                          " in the same folder as this program, and is spelled correctly. Alternatively, contact " +
                          "Calbedex plugin developers", null);
                return;
            }

            // Keys are matched against the simple name of each requested assembly in the resolve
            // handler.
            var dependencies = AssemblyReferenceLoader.ConstructDictionary(text);
            if (dependencies.Any())
            {
                // Use AppDomain.AssemblyResolve to resolve project runtime dependencies.
                HandleProjectDependency(dependencies);
            }
        }
        catch (Exception e)
        {
            FileLogger.Error("Runtime dependencies could not be set up.", e);
        }
    }

    /// <summary>
    /// The handler closes over this dictionary, so entries added to it later are still seen by
    /// future resolve requests.
    /// </summary>
    private static void HandleProjectDependency(Dictionary<string, PluginDescriptor> dependencies)
    {
        var resolveHandler = new ResolveEventHandler(
        delegate (object sender, ResolveEventArgs args)
        {
            // AssemblyResolve fires only after normal probing fails; args.Name is the full display
            // name, and only its simple name is used for lookup.
            var currentAssemblyName = new AssemblyName(args.Name);
            PluginDescriptor runtimeDependency;
            if (!dependencies.TryGetValue(currentAssemblyName.Name, out runtimeDependency))
            {
                // Returning null for names not in the file lets the runtime carry on with its
                // normal load failure.
                return null;
            }
            try
            {
                // The version, key token and culture are rewritten from the descriptor, but the
                // file is still picked by simple name alone; the version shows up in the log line.
                currentAssemblyName.Version = runtimeDependency.Version;
                currentAssemblyName.SetPublicKeyToken(
                    new AssemblyName("arbitrary=" + runtimeDependency.Name).GetPublicKeyToken());
                currentAssemblyName.CultureInfo = CultureInfo.InvariantCulture;

                var execAssemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (string.IsNullOrWhiteSpace(execAssemblyFolder))
                {
                    throw new FileNotFoundException("Missing executing assembly folder");
                }
                var assemblyFilePath = Path.Combine(execAssemblyFolder, currentAssemblyName.Name) +
                                       StorageHelper.AssemblyFileExtension;
                var dynamicallyLoadedAssembly = Assembly.LoadFrom(assemblyFilePath);
                FileLogger.Info(string.Format("Resolved and loaded dependency: {0}. {1}",
                    args.Name, currentAssemblyName.Version), null);

                return dynamicallyLoadedAssembly;
            }
            catch (Exception e)
            {
                FileLogger.Error(string.Format("The specified dependency could not be loaded. Assembly path: '{0}'. Assembly version found: '{1}'.",
                    currentAssemblyName.Name, runtimeDependency.Version), e);
            }

            // Reached only after a logged load failure, so the runtime sees an unresolved assembly
            // rather than an exception.
            return null;
        }
    );

        try
        {
            AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
        }
        catch (Exception e)
        {
            FileLogger.Error("Something bad happened while resolving dependencies.", e);
        }
    }
}
