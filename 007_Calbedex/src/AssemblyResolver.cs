/*
 * Adds two AppDomain handlers. One logs each non-dynamic assembly as it loads. The other redirects
 * failed assembly loads using a binding file read from beside the executing assembly, which
 * FileTextReader and AssemblyConfigReader turn into a name-keyed map. The resolve handler is added
 * only when that map has entries. It rewrites the requested name's version, public key token and
 * culture, then loads the file from the executing assembly's directory. Setup failures are logged
 * and leave the resolve handler unregistered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class AssemblyResolver
{
	public static void RegisterResolver()
	{
		// The load logger is attached before the binding file is read, so it is active even when
		// setup returns early. Its empty catch keeps a logging failure from propagating into the
		// load.
		AppDomain.CurrentDomain.AssemblyLoad += delegate(object sender, AssemblyLoadEventArgs args)
		{
			try
			{
				if (args.LoadedAssembly != null)
				{
					AssemblyName assemblyName = args.LoadedAssembly.GetName();
					// Dynamic assemblies have no file location to report, so they are skipped.
					if (!args.LoadedAssembly.IsDynamic)
					{
						FileLogger.Debug(string.Format(ResourceStringLoader.LookupString(1372547160), assemblyName.Name, assemblyName.Version, args.LoadedAssembly.Location), null);
					}
				}
			}
			catch
			{
			}
		};
		try
		{
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			if (string.IsNullOrEmpty(directoryName))
			{
				FileLogger.Error(ResourceStringLoader.LookupString(1372547685), null);
				return;
			}
			string text = Path.Combine(directoryName, ResourceStringLoader.LookupString(1372547610));
			if (string.IsNullOrEmpty(text))
			{
				FileLogger.Error(ResourceStringLoader.LookupString(1372547596), null);
				return;
			}
			string text2 = FileTextReader.ReadFileText(text);
			if (string.IsNullOrEmpty(text2))
			{
				FileLogger.Error(ResourceStringLoader.LookupString(1372548518), null);
				return;
			}
			Dictionary<string, NamedVersion> dictionary = AssemblyConfigReader.ParseBindings(text2);
			// An empty map leaves nothing to redirect, so no resolve handler is added.
			if (dictionary.Any())
			{
				RegisterAssemblyResolve(dictionary);
			}
		}
		catch (Exception ex)
		{
			FileLogger.Error(ResourceStringLoader.LookupString(1372548440), ex);
		}
	}

	private static void RegisterAssemblyResolve(Dictionary<string, NamedVersion> dependencies)
	{
		try
		{
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object _, ResolveEventArgs args)
			{
				AssemblyName assemblyName = new AssemblyName(args.Name);
				// Names not in the map return null, which leaves the load to other handlers or to
				// fail.
				if (!dependencies.TryGetValue(assemblyName.Name, out var value))
				{
					FileLogger.Trace(ResourceStringLoader.LookupString(1372547118) + assemblyName?.Name + ResourceStringLoader.LookupString(1372548095), null);
					return null;
				}
				try
				{
					FileLogger.Trace(string.Format(ResourceStringLoader.LookupString(1372548037), assemblyName?.Name, assemblyName?.Version, value?.Version), null);
					assemblyName.Version = value.Version;
					// The token is read from an assembly name parsed from a looked-up prefix
					// joined to the binding's Name.
					assemblyName.SetPublicKeyToken(new AssemblyName(ResourceStringLoader.LookupString(1372547982) + value.Name).GetPublicKeyToken());
					assemblyName.CultureInfo = CultureInfo.InvariantCulture;
					string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					if (string.IsNullOrWhiteSpace(directoryName))
					{
						throw new FileNotFoundException(ResourceStringLoader.LookupString(1372547941));
					}
					// LoadFrom picks the file by path alone: the simple assembly name plus a
					// looked-up suffix. The version and token set above do not choose the file.
					Assembly result = Assembly.LoadFrom(Path.Combine(directoryName, assemblyName.Name) + ResourceStringLoader.LookupString(1372547879));
					FileLogger.Debug(string.Format(ResourceStringLoader.LookupString(1372547884), args.Name, assemblyName.Version), null);
					return result;
				}
				catch (Exception ex)
				{
					// Any failure is logged with the target version, and null is returned so
					// resolution falls through.
					FileLogger.Error(string.Format(ResourceStringLoader.LookupString(1372547804), assemblyName.Name, value.Version), ex);
					return null;
				}
			};
		}
		catch (Exception ex)
		{
			FileLogger.Error(ResourceStringLoader.LookupString(1372548376), ex);
		}
	}
}
