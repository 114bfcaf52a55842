/*
 * Holds the add-in's single lazily created session. ResolveSession is the entry point: it
 * connects, builds the build configuration and user manager, raises the initializing and
 * build-info events, and starts the modules. After that, AddChild and RemoveChild swap the current
 * UploadItem into a new ProjectAccessor, and ApplySessionState picks a track and refreshes the
 * user manager's ticket. CheckAccess and Show read roles from that accessor. Refresh runs on
 * session expiry and tears everything down, clearing _instance so that the next ResolveSession
 * builds a fresh session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using NordeBex.ClientLib.UserService;
using UsageException = Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidInputException;

internal sealed class AuthSession : IViewHost, IFileAccessPolicy
{
	/// <summary>
	/// A null value means there is no session. Refresh and the failure paths of ResolveSession set
	/// it to null, and GetInstance then creates a new AuthSession on its next call.
	/// </summary>
	private static Lazy<AuthSession> _instance;
	/// <summary>
	/// Result of Connect. Its key supplies GetRootPath and is passed to the user manager and
	/// SessionHelpers. Refresh clears it.
	/// </summary>
	private TextEventArgs _claimsPrincipal;
	private EventHandler<EventArgs> _loaded;
	private BuildConfiguration _buildConfiguration;
	private EventHandler<ItemEventArgs> _closed;
	private UserSessionHandler _userManager;
	private EventHandler<EventArgs> _initializing;
	private EventHandler<ActivationArgs> _activated;
	private readonly ModuleRegistry _modules = new ModuleRegistry();
	/// <summary>
	/// Starts as an accessor over a null item, so GetState has an accessor to return before the
	/// first AddChild or RemoveChild.
	/// </summary>
	private ProjectAccessor _projectAccessor = new ProjectAccessor(null);

	private AuthSession()
	{
	}

	public ModuleRegistry GetViewModel() =>
		_modules;

	/// <summary>
	/// Replaces a null _instance with a new Lazy, so every call after a reset yields a new
	/// AuthSession rather than the discarded one.
	/// </summary>
	private static AuthSession GetInstance()
	{
		if (!IsInitialized())
		{
			_instance = new Lazy<AuthSession>(() => new AuthSession());
		}
		return _instance.Value;
	}

	public string GetRootPath() =>
		_claimsPrincipal?.GetKey() ?? string.Empty;

	public DeploymentEnvironment GetOwner() =>
		_claimsPrincipal != null
			? ModeParser.ParseMode(_claimsPrincipal.GetLabel())
			: DeploymentEnvironment.None;

	public static bool IsInitialized() =>
		_instance != null;

	/// <summary>
	/// Succeeds only when Connect returns an object with a non-empty key. The current process's
	/// main window handle is passed along with the request.
	/// </summary>
	private bool TryLoadSession()
	{
		_claimsPrincipal = MessageBoxService.GetInfo()
			.Connect(StringTable.Get(1874132224), Process.GetCurrentProcess().MainWindowHandle);

		return _claimsPrincipal != null && !string.IsNullOrEmpty(_claimsPrincipal.GetKey());
	}

	/// <summary>
	/// Order matters here. The build configuration is set before PublishBuildInfo reads it through
	/// GetPanel, and _userManager is created before the modules and ApplySessionState use it.
	/// Returns false only when the check on _claimsPrincipal fails.
	/// </summary>
	private bool Initialize()
	{
		if (!ValidationHelpers.WarnIfNotNull(_claimsPrincipal, string.Empty))
		{
			return false;
		}

		MessageBoxService.GetService().GetSetting(MessageCatalog.MessageTemplate026);
		MessageBoxService.GetInfo().AddSessionExpired(OnSessionExpired);
		var buildConfiguration = new BuildConfiguration(ModeParser.ParseMode(_claimsPrincipal));
		SetBuildConfiguration(buildConfiguration);
		_userManager = new UserSessionHandler(this);
		RaiseInitializing();
		PublishBuildInfo();
		ValidationLanguageManager.Install();
		ThreadHelper.CaptureSyncContext();
		MessageBoxService.Attach(this);
		FileLogger.Info(StringTable.Get(1874132184), null);
		GetViewModel().InitializeModules(this);
		return true;
	}

	/// <summary>
	/// Lock-free subscription. The loop combines the handler with the delegate it last read and
	/// publishes the result only if the field still holds that delegate; otherwise it retries, so
	/// concurrent adds are not lost. The other Add and Remove methods follow the same pattern.
	/// </summary>
	public void AddLoaded(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> obj = _loaded;
		EventHandler<EventArgs> val;
		do
		{
			val = obj;
			EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(val, value);
			obj = Interlocked.CompareExchange(ref _loaded, value2, val);
		}
		while (obj != val);
	}

	public void RemoveLoaded(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> obj = _loaded;
		EventHandler<EventArgs> val;
		do
		{
			val = obj;
			EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(val, value);
			obj = Interlocked.CompareExchange(ref _loaded, value2, val);
		}
		while (obj != val);
	}

	/// <summary>
	/// Unsubscribes from expiry first, so a later expiry notice does not run this again. Exceptions
	/// from loaded handlers are logged, not rethrown, so module shutdown and the state reset still
	/// happen.
	/// </summary>
	public void Refresh()
	{
		MessageBoxService.GetInfo().RemoveSessionExpired(OnSessionExpired);
		FileLogger.Info(StringTable.Get(1874132205), null);
		try
		{
			_loaded?.Invoke(this, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			FileLogger.Error(StringTable.Get(1874132110), ex);
		}
		GetViewModel()?.ShutdownModules();
		_claimsPrincipal = null;
		_userManager = null;
		_instance = null;
		StoreProvider.SetStoreFactory(null);
		ConfigCache.Reset(StringTable.Get(1874132046));
	}

	/// <summary>
	/// Both arguments are ignored; any expiry triggers a full Refresh.
	/// </summary>
	private void OnSessionExpired(object e, bool o)
	{
		FileLogger.Debug(StringTable.Get(1874132081), null);
		Refresh();
	}

	/// <summary>
	/// Returns the existing instance when it can still read. Otherwise it loads a session and
	/// registers the store factory before Initialize, so code run during initialization resolves
	/// this instance. If loading fails, the factory is removed and _instance is cleared.
	/// Initialization runs inside the using block, so the object from GetSetting is disposed once
	/// it finishes.
	/// </summary>
	internal static IViewHost ResolveSession(IClientServiceHost e)
	{
		if (!ValidationHelpers.WarnIfNotNull(e, StringTable.Get(1874132026)))
		{
			return null;
		}
		EnsureDefaultProxy();
		if (_instance != null && GetInstance().CanRead())
		{
			StoreProvider.SetStoreFactory(() => GetInstance());
			return GetInstance();
		}
		var flag = GetInstance().TryLoadSession();
		StoreProvider.SetStoreFactory(() => GetInstance());
		if (!flag)
		{
			StoreProvider.SetStoreFactory(null);
			_instance = null;
			return null;
		}
		using (MessageBoxService.GetService().GetSetting(MessageCatalog.MessageTemplate025))
		{
			if (!GetInstance().Initialize())
			{
				_instance = null;
				return null;
			}
		}
		return GetInstance();
	}

	/// <summary>
	/// Installs the system proxy only when no default proxy has been set.
	/// </summary>
	private static void EnsureDefaultProxy()
	{
		if (WebRequest.DefaultWebProxy == null)
		{
			WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
		}
	}

	/// <summary>
	/// Requires both a connection result and current credentials.
	/// </summary>
	public bool CanRead() =>
		_claimsPrincipal != null &&
		MessageBoxService.GetInfo().GetCredentials() != null;

	public BuildConfiguration GetPanel() =>
		_buildConfiguration;

	private void SetBuildConfiguration(BuildConfiguration e)
	{
		_buildConfiguration = e;
	}

	public void AddClosed(EventHandler<ItemEventArgs> value)
	{
		EventHandler<ItemEventArgs> obj = _closed;
		EventHandler<ItemEventArgs> val;
		do
		{
			val = obj;
			EventHandler<ItemEventArgs> value2 = (EventHandler<ItemEventArgs>)Delegate.Combine(val, value);
			obj = Interlocked.CompareExchange(ref _closed, value2, val);
		}
		while (obj != val);
	}

	public void RemoveClosed(EventHandler<ItemEventArgs> value)
	{
		EventHandler<ItemEventArgs> obj = _closed;
		EventHandler<ItemEventArgs> val;
		do
		{
			val = obj;
			EventHandler<ItemEventArgs> value2 = (EventHandler<ItemEventArgs>)Delegate.Remove(val, value);
			obj = Interlocked.CompareExchange(ref _closed, value2, val);
		}
		while (obj != val);
	}

	/// <summary>
	/// Sends the environment, API URL and build hash to _closed handlers with a null sender.
	/// Failures are logged so Initialize continues.
	/// </summary>
	private void PublishBuildInfo()
	{
		try
		{
			ItemEventArgs itemEventArgs = new ItemEventArgs();
			itemEventArgs.SetItem(GetPanel().GetEnvironment());
			itemEventArgs.SetLabel(GetPanel().BuildApiUrl());
			itemEventArgs.SetTag(GetPanel().GetBuildHash());
			_closed?.Invoke(null, itemEventArgs);
		}
		catch (Exception ex)
		{
			FileLogger.Error(StringTable.Get(1874131966), ex);
		}
	}

	public IWorkspace GetToolbar() =>
		_userManager;

	public void AddInitializing(EventHandler<EventArgs> e)
	{
		EventHandler<EventArgs> obj = _initializing;
		EventHandler<EventArgs> val;
		do
		{
			val = obj;
			EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Combine(val, e);
			obj = Interlocked.CompareExchange(ref _initializing, value, val);
		}
		while (obj != val);
	}

	public void RemoveInitializing(EventHandler<EventArgs> e)
	{
		EventHandler<EventArgs> obj = _initializing;
		EventHandler<EventArgs> val;
		do
		{
			val = obj;
			EventHandler<EventArgs> value = (EventHandler<EventArgs>)Delegate.Remove(val, e);
			obj = Interlocked.CompareExchange(ref _initializing, value, val);
		}
		while (obj != val);
	}

	private void RaiseInitializing()
	{
		try
		{
			_initializing?.Invoke(null, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			FileLogger.Error(StringTable.Get(1874131966), ex);
		}
	}

	public void AddActivated(EventHandler<ActivationArgs> value)
	{
		EventHandler<ActivationArgs> obj = _activated;
		EventHandler<ActivationArgs> val;
		do
		{
			val = obj;
			EventHandler<ActivationArgs> value2 = (EventHandler<ActivationArgs>)Delegate.Combine(val, value);
			obj = Interlocked.CompareExchange(ref _activated, value2, val);
		}
		while (obj != val);
	}

	public void RemoveActivated(EventHandler<ActivationArgs> value)
	{
		EventHandler<ActivationArgs> obj = _activated;
		EventHandler<ActivationArgs> val;
		do
		{
			val = obj;
			EventHandler<ActivationArgs> value2 = (EventHandler<ActivationArgs>)Delegate.Remove(val, value);
			obj = Interlocked.CompareExchange(ref _activated, value2, val);
		}
		while (obj != val);
	}

	public ProjectAccessor GetState() =>
		_projectAccessor;

	private void SetProjectAccessor(ProjectAccessor e)
	{
		_projectAccessor = e;
	}

	private void CreateProjectAccessor(UploadItem e)
	{
		SetProjectAccessor(new ProjectAccessor(e));
	}

	public bool CanWrite() =>
		GetState().HasSource();

	/// <summary>
	/// With no tags loaded, it logs an error and returns false. Otherwise the result is whether the
	/// feature's role is present. On a denial, a message is shown when o is true (the default), and
	/// the feature and the joined tags are logged.
	/// </summary>
	public bool CheckAccess(PluginFeature e, bool o = true)
	{
		if (!GetState().HasTags())
		{
			FileLogger.Error(string.Format(StringTable.Get(1874131845), e), null);
			return false;
		}
		if (GetState().HasRole(e))
		{
			return true;
		}
		if (o)
		{
			MessageBoxService.ShowInitialMessage();
		}
		FileLogger.Debug(string.Format(StringTable.Get(1874131823), e, string.Join(StringTable.Get(1874131710), GetState().GetTags())), null);
		return false;
	}

	/// <summary>
	/// Unlike AddChild, there is no duplicate check, no category load and no Activated event. The
	/// flag is set before ApplySessionState runs.
	/// </summary>
	public void RemoveChild(UploadItem e)
	{
		CreateProjectAccessor(e);
		GetState().SetFlag(true);
		ApplySessionState();
	}

	/// <summary>
	/// Ignores null and same-source items. Otherwise it replaces the accessor, loads the category,
	/// applies session state, deletes the current issue when restricted with a level, and finally
	/// raises Activated.
	/// </summary>
	public void AddChild(UploadItem e)
	{
		if (e == null)
		{
			FileLogger.Debug(StringTable.Get(1874131701), null);
			return;
		}
		if (IsSameSource(e))
		{
			FileLogger.Debug(string.Format(StringTable.Get(1874131647), e.FileSize), null);
			return;
		}
		FileLogger.Debug(string.Format(StringTable.Get(1874131541), e.FileName, e.FileSize), null);
		CreateProjectAccessor(e);
		LoadCategory(e);
		ApplySessionState();
		if (GetState().IsRestricted() && GetState().GetLevel().HasValue)
		{
			DeleteCurrentIssue();
		}
		FileLogger.Info(string.Format(StringTable.Get(1874131553), GetState().GetSource()), null);
		RaiseActivated();
	}

	/// <summary>
	/// Uploadable items match on FileSize alone: a current FileSize of 10 and a new uploadable
	/// FileSize of 10 count as the same item. Other items match only when the current item
	/// HasFreeAccess and the ItemIds are equal.
	/// </summary>
	private bool IsSameSource(UploadItem e)
	{
		UploadItem current = GetState().GetSource();
		if (current == null)
		{
			return false;
		}
		if (e.CanUpload())
		{
			return current.FileSize == e.FileSize;
		}
		return current.HasFreeAccess() && current.ItemId == e.ItemId;
	}

	/// <summary>
	/// Skips when there is no provider or the item is not uploadable. A load failure is logged as
	/// fatal and swallowed, so AddChild proceeds.
	/// </summary>
	private void LoadCategory(UploadItem e)
	{
		ConfigProvider provider = GetToolbar().GetLogger();
		if (provider == null || !e.CanUpload())
		{
			return;
		}
		try
		{
			provider.Load(e.GetCategory());
		}
		catch (Exception ex)
		{
			FileLogger.Fatal(StringTable.Get(1874131502) + e.FileName + StringTable.Get(1874131454) + ex.Message, ex);
		}
	}

	/// <summary>
	/// The URL is the API URL with a fixed suffix; Handled and IsActive are always set to true.
	/// </summary>
	private void RaiseActivated()
	{
		string apiUrl = GetPanel().BuildApiUrl();
		ActivationArgs e = new ActivationArgs();
		e.IsActive = true;
		e.Item = GetState().GetSource();
		e.Url = AppUtilities.JoinUrlPath(apiUrl + StringTable.Get(1874121952), Array.Empty<string>());
		e.Handled = true;
		_activated?.Invoke(null, e);
	}

	/// <summary>
	/// Precondition: Initialize has run, because _userManager and _claimsPrincipal are dereferenced
	/// here.
	/// </summary>
	private void ApplySessionState()
	{
		if (GetState().IsExpired())
		{
			FileLogger.Info(string.Format(StringTable.Get(1874131391), GetState().GetName(), GetState().GetIdentifier()), null);
			_userManager.AssignRequest(_claimsPrincipal.GetKey(), GetState().GetSource(), GetPanel().CurrentTrack.GetScope());
		}
		if (GetState().IsRestricted())
		{
			FileLogger.Info(string.Format(StringTable.Get(1874131270), GetState().GetLevel(), GetState().GetIdentifier()), null);
			Identifier2? level = GetState().GetLevel();
			if (level.HasValue)
			{
				_userManager.RecordSession(level.Value);
			}
			MessageBoxService.GetService().SetSetting(MessageCatalog.MessageTemplate028);
			level = GetState().GetLevel();
			SessionHelpers.InitializeSession(_claimsPrincipal.GetKey(), level.GetValueOrDefault(), GetToolbar().GetProjectData(), false);
		}
		// Track 1 applies only to expired state in Prod, LocalProd or Stage. For example, expired
		// in Stage gives 1, while expired in any other environment, or not expired at all, gives
		// 0.
		DeploymentEnvironment environment = GetPanel()?.GetEnvironment() ?? DeploymentEnvironment.None;
		if (GetState().IsExpired() &&
			(environment == DeploymentEnvironment.Prod ||
			 environment == DeploymentEnvironment.LocalProd ||
			 environment == DeploymentEnvironment.Stage))
		{
			GetPanel().TrySwitchTrack(1);
		}
		else
		{
			GetPanel().TrySwitchTrack(0);
		}
		_userManager.RefreshTicket(this);
	}

	/// <summary>
	/// Joins the first and last names with a separator. Returns an empty string when the user
	/// manager has no user.
	/// </summary>
	public string GetDisplayName()
	{
		ViewUser viewUser = _userManager.GetUser();
		if (viewUser == null)
		{
			return string.Empty;
		}
		return string.Join(StringTable.Get(1874120500), viewUser.FirstName, viewUser.LastName);
	}

	public string GetDescription()
	{
		ViewUser viewUser = _userManager.GetUser();
		if (viewUser == null)
		{
			return string.Empty;
		}
		return viewUser.EMail;
	}

	/// <summary>
	/// True only when CanRead holds and the authentication methods include MFA.
	/// </summary>
	public bool CanDelete()
	{
		if (CanRead())
		{
			List<AuthenticationMethodReferenceEnum> list = _userManager.GetAuthenticationMethods();
			return list != null && list.Contains(AuthenticationMethodReferenceEnum.MFA);
		}
		return false;
	}

	/// <summary>
	/// Applies the issue's types and locked state as roles. Without a level it only logs.
	/// </summary>
	public void Show()
	{
		Identifier2? level = GetState().GetLevel();
		if (level.HasValue)
		{
			IIssueRecord issue = GetToolbar().GetProjectData().GetIssue(level.Value);
			GetState().ApplyRoles(issue.GetTypes(), issue.IsLocked());
			return;
		}
		FileLogger.Fatal(StringTable.Get(1874131214), null);
	}

	/// <summary>
	/// Deletes only for non-negative level values. Both exception kinds are logged and swallowed,
	/// so AddChild can still raise Activated.
	/// </summary>
	private void DeleteCurrentIssue()
	{
		Identifier2? level = GetState().GetLevel();
		if (level.HasValue)
		{
			level = GetState().GetLevel();
			long value = (long)level.Value;
			if (value >= 0)
			{
				try
				{
					IProjectDataSource projectDataSource = GetToolbar().GetProjectData();
					if (projectDataSource != null)
					{
						projectDataSource.DeleteIssue(GetState().GetLevel().GetValueOrDefault());
					}
				}
				catch (UsageException e)
				{
					FileLogger.Error(StringTable.Get(1874131138), e);
				}
				catch (Exception e2)
				{
					FileLogger.Error(StringTable.Get(1874131131), e2);
				}
			}
		}
	}
}
