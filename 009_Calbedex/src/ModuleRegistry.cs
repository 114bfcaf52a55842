using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The session's modules. Module types are registered once at startup; each session makes its own
/// instances, navigates them to itself when it starts and sends them back when it ends.
/// </summary>
public sealed class ModuleRegistry
{
	private static readonly List<Func<IViewNavigator>> factories = new List<Func<IViewNavigator>>();

	private readonly List<IViewNavigator> modules = new List<IViewNavigator>();

	public static void RegisterModule<T>() where T : IViewNavigator, new()
	{
		lock (factories)
		{
			factories.Add(() => new T());
		}
	}

	public void InitializeModules(IViewHost host)
	{
		lock (factories)
		{
			foreach (Func<IViewNavigator> factory in factories)
			{
				IViewNavigator module = factory();
				modules.Add(module);
				module.NavigateTo(host);
			}
		}
	}

	/// <summary>
	/// The project-query service of the session's project-query module (null without one).
	/// </summary>
	internal IProjectQueryService? GetProjectQueryService() =>
		modules.OfType<SourceAdapter>().FirstOrDefault()?.CreateResult();

	public void ShutdownModules()
	{
		foreach (IViewNavigator module in modules)
		{
			module.GoBack();
		}
		modules.Clear();
	}
}
