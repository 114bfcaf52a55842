using System;

/// <summary>
/// The factory is never null, so every caller can invoke it without a check; its default yields no
/// store.
/// </summary>
internal static class StoreProvider
{
	private static Func<IViewHost> storeFactory = () => null;

	public static bool HasStore()
	{
		return storeFactory() != null;
	}

	internal static void SetStoreFactory(Func<IViewHost> factory)
	{
		Func<IViewHost> resolved = factory;
		// A null factory is replaced by one returning null, so HasStore reports false rather than
		// throwing.
		if (factory == null)
		{
			resolved = () => null;
		}
		storeFactory = resolved;
	}

	private static IViewHost GetStore(string caller)
	{
		IViewHost store = storeFactory();
		return store;
	}

	private static T ReadStore<T>(Func<IViewHost, T> selector, T fallback, string caller)
	{
		IViewHost store = GetStore(caller);
		if (store == null)
		{
			return fallback;
		}
		return selector(store);
	}

	public static void Refresh()
	{
		// With no store this is a no-op.
		GetStore(null)?.Refresh();
	}

	/// <summary>
	/// The environment of the current store's build configuration; None while there is no store.
	/// </summary>
	public static DeploymentEnvironment GetEnvironment()
	{
		return ReadStore(store => store.GetPanel().GetEnvironment(), DeploymentEnvironment.None, null);
	}

	/// <summary>
	/// The current store's session provider; null while there is no store.
	/// </summary>
	public static ConfigProvider GetConfigProvider()
	{
		return ReadStore(store => store.GetToolbar().GetLogger(), null, null);
	}
	/// <summary>
	/// Whether the current store holds a readable session; false while there is no store.
	/// </summary>
	public static bool IsLoggedIn()
	{
		return ReadStore(store => store.CanRead(), false, null);
	}

	/// <summary>
	/// The signed-in session's token that the pages authenticate with (the secret of the stored
	/// credential); null while there is no store.
	/// </summary>
	public static string GetSessionToken()
	{
		return ReadStore(store => MessageBoxService.GetInfo()?.GetCredentials()?.Password, null, null);
	}

	/// <summary>
	/// The current project's id; null while there is no store or project.
	/// </summary>
	public static Identifier2? GetProjectId()
	{
		return ReadStore(store => store.GetState().GetLevel(), null, null);
	}

	/// <summary>
	/// The current project; null while there is no store or project.
	/// </summary>
	public static UploadItem GetCurrentProject()
	{
		return ReadStore(store => store.GetState().GetSource(), null, null);
	}

	/// <summary>
	/// The current store's workspace (its project services); null while there is no store.
	/// </summary>
	public static IWorkspace GetCurrentToolbar()
	{
		return ReadStore(store => store.GetToolbar(), null, null);
	}

	/// <summary>
	/// The current project's building id (the project's second id); null while there is no store or
	/// project.
	/// </summary>
	public static Identifier2? GetBuildingId()
	{
		return ReadStore(store => store.GetState().GetIdentifier(), null, null);
	}

	/// <summary>
	/// Whether the add-in runs on macOS.
	/// </summary>
	public static bool IsMacOs()
	{
		return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX);
	}

	public static string GetProjectName()
	{
		return ReadStore(store => store.GetState().GetTitle(), null, null);
	}

	/// <summary>
	/// Blocked also while there is no store or project.
	/// </summary>
	public static bool IsProjectBlocked()
	{
		return ReadStore(store => store.GetState().IsEnabled(), true, null);
	}

	public static string GetUserEmail()
	{
		return ReadStore(store => store.GetDescription(), null, null);
	}

	public static string GetUserFullName()
	{
		return ReadStore(store => store.GetDisplayName(), null, null);
	}

	/// <summary>
	/// Whether the current project grants the module; notify asks the store to tell the user when it
	/// does not. False while there is no store.
	/// </summary>
	public static bool HasModule(PluginFeature feature, bool notify)
	{
		return ReadStore(store => store.CheckAccess(feature, notify), false, null);
	}

	/// <summary>
	/// Whether the current project belongs to the facility-management application; false while
	/// there is no store or project.
	/// </summary>
	public static bool IsFacilityProject()
	{
		return ReadStore(store => store.GetState().GetSource()?.Parts?.Contains(ApplicationCode.FM) ?? false, false, null);
	}

	/// <summary>
	/// Whether the current project's modules are loaded; false while there is no store.
	/// </summary>
	public static bool AreModulesLoaded()
	{
		return ReadStore(store => store.GetState().HasTags(), false, null);
	}

	/// <summary>
	/// Whether the current project belongs to the Box application; false while there is no store
	/// or project.
	/// </summary>
	public static bool IsBoxProject()
	{
		return ReadStore(store => store.GetState().GetSource()?.Parts?.Contains(ApplicationCode.Box) ?? false, false, null);
	}

	/// <summary>
	/// Whether the current project has folder access (a folder tree to upload into): never for a
	/// read-only or facility project; false while there is no store or project.
	/// </summary>
	public static bool HasFolders()
	{
		return ReadStore(store => store.GetState().CanAccess(), false, null);
	}

	/// <summary>
	/// Whether the current project uploads through the building selection (an uploadable project);
	/// false while there is no store or project.
	/// </summary>
	public static bool UsesBuildingSelection()
	{
		return ReadStore(store => store.GetState().IsRestricted(), false, null);
	}
}
