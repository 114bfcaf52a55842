/*
 * Sets up assembly logging and redirection for the process. A load hook logs each non-dynamic
 * assembly. A dependency file beside the executing assembly is then read and parsed into bindings
 * keyed by simple name. When there are bindings, an AssemblyResolve hook answers failed loads for
 * those names by loading the file named after the assembly, plus a table suffix, from that same
 * folder. Problems are logged through DiagnosticLogger instead of being passed up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class AssemblyResolver
{
	public static void Initialize()
	{
		// This is subscribed before the file checks, so load logging stays on even when the early
		// returns below skip redirection. Errors inside the handler are swallowed so that logging
		// cannot break an assembly load.
		AppDomain.CurrentDomain.AssemblyLoad += delegate(object _, AssemblyLoadEventArgs args)
		{
			try
			{
				if (args.LoadedAssembly != (Assembly)null)
				{
					AssemblyName assemblyName = args.LoadedAssembly.GetName();
					if (!args.LoadedAssembly.IsDynamic)
					{
						DiagnosticLogger.LogDebug(string.Format(StringTable.qlt(-1170351988), (object)assemblyName.Name, (object)assemblyName.Version, (object)args.LoadedAssembly.Location), null);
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
				DiagnosticLogger.LogError(StringTable.qlt(-1170351455), null);
				return;
			}
			string dependencyFile = Path.Combine(directoryName, StringTable.qlt(-1170351410));
			if (string.IsNullOrEmpty(dependencyFile))
			{
				DiagnosticLogger.LogError(StringTable.qlt(-1170351400), null);
				return;
			}
			string content = cu.ReadFileText(dependencyFile);
			if (string.IsNullOrEmpty(content))
			{
				DiagnosticLogger.LogError(StringTable.qlt(-1170350750), null);
				return;
			}
			// The resolve handler looks keys up by AssemblyName.Name, so they only match simple
			// names without a version or token.
			Dictionary<string, pn> dictionary = pl.ParseBindings(content);
			if (Enumerable.Any(dictionary))
			{
				RegisterResolver(dictionary);
			}
		}
		catch (Exception originException)
		{
			DiagnosticLogger.LogError(StringTable.qlt(-1170350708), originException);
		}
	}

	private static void RegisterResolver(Dictionary<string, pn> dependencies)
	{
		try
		{
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object _, ResolveEventArgs args)
			{
				AssemblyName assemblyName = new AssemblyName(args.Name);
				// A null return lets the runtime report its usual load failure for names that are
				// not in the bindings.
				if (!dependencies.TryGetValue(assemblyName.Name, out var value))
				{
					DiagnosticLogger.LogTrace(StringTable.qlt(-1170351878) + assemblyName?.Name + StringTable.qlt(-1170351317), null);
					return (Assembly)null;
				}
				try
				{
					DiagnosticLogger.LogTrace(string.Format(StringTable.qlt(-1170351359), (object)assemblyName?.Name, (object)assemblyName?.Version, (object)value?.gcb), null);
					// The requested name gets the bound version, token and invariant culture, but
					// the file that is loaded is chosen by its simple name alone.
					assemblyName.Version = value.gcb;
					assemblyName.SetPublicKeyToken(new AssemblyName(StringTable.qlt(-1170351270) + value.gca).GetPublicKeyToken());
					assemblyName.CultureInfo = CultureInfo.InvariantCulture;
					string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					if (string.IsNullOrWhiteSpace(directoryName))
					{
						throw new FileNotFoundException(StringTable.qlt(-1170351199));
					}
					Assembly assembly = Assembly.LoadFrom(Path.Combine(directoryName, assemblyName.Name) + StringTable.qlt(-1170351133));
					DiagnosticLogger.LogDebug(string.Format(StringTable.qlt(-1170351112), (object)args.Name, (object)assemblyName.Version), null);
					return assembly;
				}
				catch (Exception ex)
				{
					DiagnosticLogger.LogError(string.Format(StringTable.qlt(-1170351608), (object)assemblyName.Name, (object)value.gcb), ex);
					return null;
				}
			};
		}
		catch (Exception originException)
		{
			DiagnosticLogger.LogError(StringTable.qlt(-1170350644), originException);
		}
	}
}
