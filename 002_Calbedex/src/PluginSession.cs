/*
 * Keeps one plugin-wide session: the signed-in user's login info, the data service, the request
 * context and the currently selected project or site, reached through static helpers that read the
 * lazily created single instance. Open builds the instance, runs the client and user setup, then
 * picks a project or site through UpdateProjectAssignment, and drops the instance again if either
 * step fails. Selecting an item later goes through SelectItem, which updates the context, applies
 * environment settings and raises the project-changed event. A status listener added during setup
 * calls Shutdown, which unsubscribes, raises the stopped event and clears the instance so the next
 * Open starts over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using NordeBex.ClientLib.UserService;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using PluginEnvironment = Calbedex.Plugins.Core.RPC.Environment;

internal sealed class PluginSession
{
	#region Singeton
	/// <summary>
	/// Null means no session; set to null again when setup fails or the plugin is uninitialized,
	/// and IsInitialized tests only this field.
	/// </summary>
	private static Lazy<PluginSession> _instance;

	/// <summary>
	/// Creates the Lazy only when none is stored, so repeated calls share one PluginSession until
	/// _instance is cleared.
	/// </summary>
	private static PluginSession GetInstance()
	{
		if (!IsInitialized())
		{
			_instance = new Lazy<PluginSession>(() => new PluginSession());
		}

		return _instance.Value;
	}

	/// <summary>
	/// True as soon as GetInstance has stored the Lazy, which happens inside Open before setup
	/// finishes, so static helpers called during setup already see an initialized session.
	/// </summary>
	public static bool IsInitialized()
	{
		return _instance != null;
	}

	public static bool WasLoadedFresh()
	{
		return _wasLoadedFresh;
	}

	/// <summary>
	/// Returns null when the manager check fails or setup fails; an existing instance is returned
	/// as is, without repeating setup or project assignment.
	/// </summary>
	public static PluginSession Open(ISessionManager sessionManager, Type commandType)
	{
		if (!Assertions.LogIfNull(sessionManager, StringResolver.ResolveString(-1736835936)))
		{
			return null;
		}

		// Only a new session runs setup; both failure paths reset _instance so a failed attempt
		// leaves IsInitialized false.
		if (_instance == null)
		{
			if (!GetInstance().EstablishClientSessionAndUserSession())
			{
				_instance = null;
				return null;
			}

			// For the ahx command type the assignment step is skipped and _wasLoadedFresh keeps
			// whatever value it had before.
			if (commandType != typeof(ahx))
			{
				if (!GetInstance().UpdateProjectAssignment(sessionManager))
				{
					Logger.Info(StringResolver.ResolveString(-1736835868), null);
					_instance = null;
					return null;
				}

				// Marks that the session was built and assigned a project in this call; a later
				// Open on the existing instance sets it back to false.
				_wasLoadedFresh = true;
			}
		}
		else
		{
			_wasLoadedFresh = false;
		}

		return GetInstance();
	}
	#endregion Singeton

	#region Client and user sessions

	private LoginInfo _loginInfo;
	private ViewUser _user;
	private EventHandler<EventArgs> _stopped;
	/// <summary>
	/// Static, so the flag is kept when _instance is cleared and reset.
	/// </summary>
	private static bool _wasLoadedFresh;
	private ExportContext _dataService;
	private EventHandler<StatusChangedArgs> _dataReady;
	private ia _context;
	private EventHandler<EventArgs> _initialized;
	private EventHandler<SelectionEventArgs> _projectChanged;
	/// <summary>
	/// The project or site the session works on; null means nothing is selected yet.
	/// </summary>
	private ProjectRef _selection;

	public LoginInfo GetProject()
	{
		return _loginInfo;
	}

	private void SetLoginInfo(LoginInfo loginInfoIn)
	{
		_loginInfo = loginInfoIn;
	}

	public ViewUser GetUser()
	{
		return _user;
	}

	private void SetUser(ViewUser userIn)
	{
		_user = userIn;
	}

	/// <summary>
	/// Returns an empty string rather than null when no session exists.
	/// </summary>
	public static string GetProjectId()
	{
		if (IsInitialized())
		{
			return GetInstance().GetProject().GetKey();
		}

		return string.Empty;
	}

	/// <summary>
	/// Clears plugin settings only when there was a session to shut down.
	/// </summary>
	public static void Shutdown()
	{
		if (IsInitialized())
		{
			GetInstance().UninitializePlugin();
			PluginSettings.Reset();
		}
	}

	/// <summary>Initialize connection.</summary>
	/// <returns>True if initialized.</returns>
	private bool EstablishClientSessionAndUserSession()
	{
		// Login info comes first: every later step keys off GetProject().GetKey(), so a missing id
		// ends the setup before any service or context is built.
		SetLoginInfo(MessageBoxService.GetSession().OpenFile(StringResolver.ResolveString(-1736866088), Process.GetCurrentProcess().MainWindowHandle));

		// If failed to Init client, abort
		if (GetProject() == null || string.IsNullOrEmpty(GetProject().GetKey()))
		{
			return false;
		}

		// Any status change from the session service runs DeleteViewsFromDeletedProjects, which
		// shuts the plugin down.
		MessageBoxService.GetSession().AddStatusListener(new EventHandler<bool>(DeleteViewsFromDeletedProjects));

		// The data service is built from the environment parsed from the login info, so it must
		// exist before the context and user lookups that follow.
		ExportContext dataService = new ExportContext(SessionMapper.ParseEnvironment(GetProject()));
		SetDataService(dataService);

		// The context receives this session, and the user is then read from it, so SetContext must
		// run before SetUser.
		ia context = new ia(this);
		SetContext(context);

		SetUser(context.GetCurrentUser());

		// Initialized is raised before data ready, and both before the other services are
		// registered and MessageBoxService is initialized with this session.
		RaiseInitialized();
		RaiseDataReady();
		bav.Register();
		Dispatcher2.Initialize();
		MessageBoxService.Initialize(this);

		Logger.Info(StringResolver.ResolveString(-1736839132), null);

		return true;
	}

	/// <summary>Update project assignment.</summary>
	/// <returns>Connection status.</returns>
	private bool UpdateProjectAssignment(ISessionManager sessionManager)
	{
		// Setup must have stored both the data service and the context before a project can be
		// assigned.
		ArgumentGuard.RequireNotNull(GetDataService(), StringResolver.ResolveString(-1736839137), StringResolver.ResolveString(-1736839057));
		ArgumentGuard.RequireNotNull(GetContext(), StringResolver.ResolveString(-1736835194), StringResolver.ResolveString(-1736835179));

		try
		{
			// First tries to restore the last used project or site from product history or saved
			// settings.
			SetSelection(FindLastProject());

			if (GetSelection() != null)
			{
				// A restored selection is dropped when validator hx rejects it, or when iel() and
				// ieg() both hold and the user has no multi-factor authentication.
				if (!ValidatorExtensions.ValidateSingle<ProjectRef>(new hx(), GetSelection()).IsValid
					|| GetSelection().iel() && GetSelection().ieg() && !HasMultiFactorAuth())
				{
					SetSelection(null);
				}
			}
		}
		catch (ApiClientBase.NetworkException ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736835277), ex);
		}
		catch (ApiClientBase.ServiceException ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736835250), ex);
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736835453), ex);
		}

		// With nothing restored, ahx.Start is given the session manager to obtain a selection.
		if (!HasSelection())
		{
			Logger.Trace(StringResolver.ResolveString(-1736835377), null);
			ahx.Start(sessionManager);
			Logger.Trace(StringResolver.ResolveString(-1736835569), null);
		}

		// An invalid or still-missing selection fails the whole assignment, and Open then discards
		// the instance.
		if (!IsSelectionValid())
		{
			Logger.Info(StringResolver.ResolveString(-1736835469), null);
			SetSelection(null);
			return false;
		}

		if (IsProjectSelected())
		{
			Logger.Info(string.Format(StringResolver.ResolveString(-1736835696), GetSelection()?.thg, GetSelection()?.tnm), null);
			// Request info is set before ApplyEnvironmentSettings, so by the time
			// PrepareRequest(this) runs the context already holds the user key, the selection and
			// the suffix.
			GetContext().SetRequestInfo(GetProject().GetKey(), GetSelection(), GetDataService().tjg.GetSuffix());
			ApplyEnvironmentSettings();

			if (GetSelection() != null)
			{
				GetSelection().iej(HasCadAccess(GetSelection(), GetContext()));
			}
		}

		if (IsSiteSelected())
		{
			Logger.Info(string.Format(StringResolver.ResolveString(-1736835623), GetSelection()?.thf, GetSelection()?.tnm), null);

			ProjectRef selection = GetSelection();
			// A site without an id skips InitializeProgram but still runs the logging call and the
			// settings below.
			if (selection != null && selection.thf.HasValue)
			{
				GetContext().InitializeProgram(GetSelection().thf.Value);
			}

			dz.ExecuteWithLogging(GetProject().GetKey(), GetContext().GetActiveProgram(), false);
			ApplyEnvironmentSettings();

			if (GetSelection() != null)
			{
				GetSelection().iej(HasCadAccess(GetSelection(), GetContext()));
			}
		}

		return true;
	}

	/// <summary>
	/// Lock-free subscribe: combines the handler into a new delegate and stores it only if _stopped
	/// is still the value read; if another thread changed it first, the loop retries with the newer
	/// value so neither handler is lost.
	/// </summary>
	public void AddStopped(EventHandler<EventArgs> valueChanged)
	{
		EventHandler<EventArgs> outdatedHandler = _stopped;
		EventHandler<EventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var combinedHandler = (EventHandler<EventArgs>)Delegate.Combine(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _stopped, combinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	/// <summary>
	/// Same compare-and-swap loop as AddStopped, using Delegate.Remove; removing a handler that is
	/// not subscribed leaves the delegate unchanged.
	/// </summary>
	public void RemoveStopped(EventHandler<EventArgs> valueChanged)
	{
		EventHandler<EventArgs> outdatedHandler = _stopped;
		EventHandler<EventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var uncombinedHandler = (EventHandler<EventArgs>)Delegate.Remove(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _stopped, uncombinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	private void UninitializePlugin()
	{
		// Unsubscribe
		MessageBoxService.GetSession().RemoveStatusListener(new EventHandler<bool>(DeleteViewsFromDeletedProjects));

		SetLoginInfo(null);

		Logger.Info(StringResolver.ResolveString(-1736835839), null);

		try
		{
			// Handler exceptions are logged so the context and instance are still cleared
			// afterwards.
			_stopped?.Invoke(this, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736835744), ex);
		}

		SetContext(null);
		// Only the static reference is cleared; callers holding this object still see its data
		// service, user and selection.
		_instance = null;
	}

	/// <summary>
	/// Shuts down on every status change, whatever isLoggedOut holds.
	/// </summary>
	private void DeleteViewsFromDeletedProjects(object sender, bool isLoggedOut)
	{
		Shutdown();
	}

	/// <summary>
	/// Needs both stored login info and credentials from the session service.
	/// </summary>
	public bool IsAuthenticated()
	{
		if (GetProject() == null)
		{
			return false;
		}

		return MessageBoxService.GetSession().GetCredentials() != null;
	}

	public static bnn GetCacheStore()
	{
		if (IsInitialized())
		{
			return _instance.Value.GetContext().GetCurrentSessionRecord();
		}

		return null;
	}

	public static bool IsLoggedIn()
	{
		return IsInitialized() && GetInstance().IsAuthenticated();
	}

	/// <summary>
	/// False when nobody is logged in or the context returns no method list; true only when the
	/// list contains MFA.
	/// </summary>
	public static bool HasMultiFactorAuth()
	{
		if (IsLoggedIn())
		{
			List<AuthenticationMethodReferenceEnum> authenticationMethodReferenceEnums = GetInstance().GetContext().GetAuthMethods();

			return authenticationMethodReferenceEnums != null && authenticationMethodReferenceEnums.Contains(AuthenticationMethodReferenceEnum.MFA);
		}

		return false;
	}

	public static string GetUserFullName()
	{
		ViewUser user = IsInitialized() ? GetInstance().GetUser() : null;
		if (user == null)
		{
			return string.Empty;
		}

		// string.Join writes a null first or last name as empty, so a missing part leaves just the
		// separator next to the other name.
		return string.Join(StringResolver.ResolveString(-1736853839), new string[] { user.FirstName, user.LastName });
	}

	public static string GetUserEmail()
	{
		ViewUser user = IsInitialized() ? GetInstance().GetUser() : null;
		if (user == null)
		{
			return string.Empty;
		}

		return user.EMail;
	}
	#endregion Client and user sessions

	#region Data service and context

	public ExportContext GetDataService()
	{
		return _dataService;
	}

	private void SetDataService(ExportContext dataServiceIn)
	{
		_dataService = dataServiceIn;
	}

	/// <summary>
	/// Lock-free subscribe with the same compare-and-swap retry loop as AddStopped.
	/// </summary>
	public void AddDataReady(EventHandler<StatusChangedArgs> valueChanged)
	{
		EventHandler<StatusChangedArgs> outdatedHandler = _dataReady;
		EventHandler<StatusChangedArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var combinedHandler = (EventHandler<StatusChangedArgs>)Delegate.Combine(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _dataReady, combinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	/// <summary>
	/// Lock-free unsubscribe using the same retry loop as RemoveStopped.
	/// </summary>
	public void RemoveDataReady(EventHandler<StatusChangedArgs> valueChanged)
	{
		EventHandler<StatusChangedArgs> outdatedHandler = _dataReady;
		EventHandler<StatusChangedArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var uncombinedHandler = (EventHandler<StatusChangedArgs>)Delegate.Remove(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _dataReady, uncombinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	/// <summary>
	/// The path is read outside the try, so only building the arguments and running the handlers
	/// are guarded; handlers get a null sender.
	/// </summary>
	private void RaiseDataReady()
	{
		string dataPath = GetDataPath();
		try
		{
			StatusChangedArgs args = StatusChangedArgs.Create(GetDataService(), dataPath);
			_dataReady?.Invoke(null, args);
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736836076), ex);
		}
	}

	public string GetDataPath()
	{
		return GetDataService().GetAddress();
	}

	public string GetDataKey()
	{
		return GetDataService().GetTitle();
	}

	/// <summary>
	/// Null when no session exists.
	/// </summary>
	public static string GetDataVersion()
	{
		if (!IsInitialized())
		{
			return null;
		}

		return GetInstance().GetDataService().GetCode();
	}

	/// <summary>
	/// False when no session exists; otherwise the data service's lbr() flag.
	/// </summary>
	public static bool IsDataReadOnly()
	{
		if (!IsInitialized())
		{
			return false;
		}

		return GetInstance().GetDataService().lbr();
	}

	public ia GetContext()
	{
		return _context;
	}

	private void SetContext(ia contextIn)
	{
		_context = contextIn;
	}

	/// <summary>
	/// Recreates the context bound to this session when none is stored; returns null when there is
	/// no session at all.
	/// </summary>
	public static ia GetOrCreateContext()
	{
		if (!IsInitialized())
		{
			return null;
		}

		ia context = _instance.Value.GetContext();
		if (context == null)
		{
			PluginSession session = _instance.Value;
			ia created = new ia(GetInstance());
			session.SetContext(created);
			context = created;
		}

		return context;
	}

	/// <summary>
	/// Lock-free subscribe with the same compare-and-swap retry loop as AddStopped.
	/// </summary>
	public void AddInitialized(EventHandler<EventArgs> valueChanged)
	{
		EventHandler<EventArgs> outdatedHandler = _initialized;
		EventHandler<EventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var combinedHandler = (EventHandler<EventArgs>)Delegate.Combine(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _initialized, combinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	/// <summary>
	/// Lock-free unsubscribe using the same retry loop as RemoveStopped.
	/// </summary>
	public void RemoveInitialized(EventHandler<EventArgs> valueChanged)
	{
		EventHandler<EventArgs> outdatedHandler = _initialized;
		EventHandler<EventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var uncombinedHandler = (EventHandler<EventArgs>)Delegate.Remove(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _initialized, uncombinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	private void RaiseInitialized()
	{
		try
		{
			_initialized?.Invoke(null, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736836076), ex);
		}
	}

	public static KeyValueStringString GetKeyValueSettings()
	{
		return dz.ToKeyValue(Localizer.fqc);
	}

	/// <summary>
	/// None without a session; a session whose data service is missing yields the enum's default
	/// value instead.
	/// </summary>
	public static PluginEnvironment GetEnvironment()
	{
		if (!IsInitialized())
		{
			return PluginEnvironment.None;
		}

		return GetInstance()?.GetDataService()?.GetEnvironment() ?? default(PluginEnvironment);
	}

	public static string GetMatomoUrl()
	{
		if (!IsInitialized())
		{
			return string.Empty;
		}

		return MatomoConfig.GetMatomoConfig().MatomoAnalyticsUrl;
	}
	#endregion Data service and context

	#region Assignment methods

	/// <summary>
	/// Lock-free subscribe with the same compare-and-swap retry loop as AddStopped.
	/// </summary>
	public void AddProjectChanged(EventHandler<SelectionEventArgs> valueChanged)
	{
		EventHandler<SelectionEventArgs> outdatedHandler = _projectChanged;
		EventHandler<SelectionEventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var combinedHandler = (EventHandler<SelectionEventArgs>)Delegate.Combine(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _projectChanged, combinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	/// <summary>
	/// Lock-free unsubscribe using the same retry loop as RemoveStopped.
	/// </summary>
	public void RemoveProjectChanged(EventHandler<SelectionEventArgs> valueChanged)
	{
		EventHandler<SelectionEventArgs> outdatedHandler = _projectChanged;
		EventHandler<SelectionEventArgs> comparedHandler;
		do
		{
			comparedHandler = outdatedHandler;
			var uncombinedHandler = (EventHandler<SelectionEventArgs>)Delegate.Remove(comparedHandler, valueChanged);
			outdatedHandler = Interlocked.CompareExchange(ref _projectChanged, uncombinedHandler, comparedHandler);
		} while (outdatedHandler != comparedHandler);
	}

	public ProjectRef GetSelection()
	{
		return _selection;
	}

	private void SetSelection(ProjectRef selectionIn)
	{
		_selection = selectionIn;
	}

	/// <summary>
	/// Only a selection where iem() holds and iel() does not can get CAD access, and then only as
	/// the context's GetRequestContext().jxc() reports; every other case is false.
	/// </summary>
	private static bool HasCadAccess(ProjectRef selection, ia context)
	{
		if (selection.iel())
		{
			return false;
		}

		if (selection.iem())
		{
			return context.GetRequestContext().jxc();
		}

		return false;
	}

	public static EntityId? GetSelectionSiteId()
	{
		if (!IsInitialized())
		{
			return null;
		}

		return GetInstance().GetSelection()?.thf;
	}

	public static string GetSelectionName()
	{
		if (!IsInitialized())
		{
			return null;
		}

		return GetInstance()?.GetSelection()?.Name;
	}

	public static string GetSelectionCode()
	{
		if (!IsInitialized())
		{
			return null;
		}

		return GetInstance()?.GetSelection()?.tnp;
	}

	public bool HasSelection()
	{
		return GetSelection() != null;
	}

	/// <summary>
	/// A project selection (iem) needs a non-empty thg and a site selection (iel) needs a thf id; a
	/// selection that is neither is invalid.
	/// </summary>
	public bool IsSelectionValid()
	{
		if (!HasSelection())
		{
			return false;
		}

		if (GetSelection().iem())
		{
			return !string.IsNullOrEmpty(GetSelection().thg);
		}

		if (GetSelection().iel())
		{
			return GetSelection().thf.HasValue;
		}

		return false;
	}

	/// <summary>
	/// Treated as writable when there is no session or no selection.
	/// </summary>
	public static bool IsSelectionWritable()
	{
		if (!IsInitialized())
		{
			return true;
		}

		return GetInstance()?.GetSelection()?.idw() ?? true;
	}

	private static bool IsFreeBim()
	{
		return IsInitialized() && GetInstance().GetSelection()?.tnn.Contains(ApplicationType.CalbedexFreeBim) == true;
	}

	public static bool IsProjectSelected()
	{
		return IsInitialized() && GetInstance().GetSelection()?.iem() == true;
	}

	public static bool IsSiteSelected()
	{
		return IsInitialized() && GetInstance().GetSelection()?.iel() == true;
	}

	/// <summary>
	/// No session gives false, but a session with no selection counts as locked.
	/// </summary>
	public static bool IsSelectionLocked()
	{
		if (IsInitialized())
		{
			ProjectRef selection = GetInstance().GetSelection();
			if (selection == null)
			{
				return true;
			}

			return selection.iei();
		}

		return false;
	}

	/// <summary>
	/// Free-BIM and project selections never get CAD access; otherwise the selection's iec()
	/// decides, and no selection gives false.
	/// </summary>
	public static bool CanAccessCad()
	{
		if (!IsInitialized() || IsFreeBim() || IsProjectSelected())
		{
			return false;
		}

		return GetInstance().GetSelection()?.iec() ?? false;
	}

	/// <summary>
	/// Fails with an error log when there is no session or the selection has no module list;
	/// otherwise true only if the module is listed, and a missing module can show the upgrade
	/// dialog before the debug log lists the available modules.
	/// </summary>
	public static bool RequireCadModule(CADModulesEnum module, bool showUpgradeDialog)
	{
		if (!IsInitialized())
		{
			Logger.Error(string.Format(StringResolver.ResolveString(-1736836003), module), null);
			return false;
		}

		if (GetInstance().GetSelection().thh == null)
		{
			Logger.Error(string.Format(StringResolver.ResolveString(-1736836196), module), null);
			return false;
		}

		if (GetInstance().GetSelection().thh.Contains(module))
		{
			return true;
		}

		if (showUpgradeDialog)
		{
			ShowUpgradeDialog();
		}

		Logger.Debug(string.Format(StringResolver.ResolveString(-1736836310), module, string.Join<CADModulesEnum>(StringResolver.ResolveString(-1736837719), GetInstance().GetSelection().thh)), null);
		return false;
	}

	/// <summary>
	/// The one button and the close callback do nothing, so the dialog only informs the user.
	/// </summary>
	public static void ShowUpgradeDialog()
	{
		string title = Localizer.fqo(StringResolver.ResolveString(-1736858137));
		string message = Localizer.fqo(StringResolver.ResolveString(-1736836261));

		MessageBoxButtonBinding button = new MessageBoxButtonBinding
		{
			Kind = MessageBoxButtonType.Primary,
			Label = Localizer.fqo(StringResolver.ResolveString(-1736858356)),
			ClickHandler = () => { }
		};

		MessageBoxService.ShowMessage(title, message, MessageBoxIcon.Information, () => { }, new MessageBoxButtonBinding[] { button });
	}

	/// <summary>
	/// A null item is ignored, as is reselecting the current item.
	/// </summary>
	public void SelectItem(ProjectRef item)
	{
		if (item == null)
		{
			return;
		}

		bool isSameSelection = false;
		// A site item is matched on tnm; otherwise, when the current selection is a project, on
		// thg. For example, current project thg "A" and an incoming non-site item with thg "A"
		// count as the same and return early.
		if (GetSelection() != null && item.iel())
		{
			isSameSelection = GetSelection().tnm == item.tnm;
		}
		else if (GetSelection() != null && GetSelection().iem())
		{
			isSameSelection = GetSelection().thg == item.thg;
		}

		if (isSameSelection)
		{
			Logger.Debug(string.Format(StringResolver.ResolveString(-1736836569), item.tnm), null);
			return;
		}

		Logger.Debug(string.Format(StringResolver.ResolveString(-1736836583), item.Name, item.tnm), null);
		SetSelection(item);

		// For sites the session record is updated with item.iee(); a failure is logged as fatal
		// and the selection continues.
		UserSession2 userSession = GetContext().GetCurrentSessionRecord();
		if (userSession != null && item.iel())
		{
			try
			{
				userSession.__n8cf3835ffc237c7a1e295d37(item.iee());
			}
			catch (Exception ex)
			{
				Logger.Fatal(StringResolver.ResolveString(-1736836539) + item.Name + StringResolver.ResolveString(-1736836683) + ex.Message, ex);
			}
		}

		// Project and site branches each set up the context before ApplyEnvironmentSettings, then
		// store the CAD access result on the item; a site without an id skips all of this.
		if (GetSelection().iem())
		{
			GetContext().SetRequestInfo(GetProject().GetKey(), GetSelection(), GetDataService().tjg.GetSuffix());
			item.iej(HasCadAccess(item, GetContext()));
			ApplyEnvironmentSettings();
		}
		else if (GetSelection().iel())
		{
			if (GetSelection().thf.HasValue)
			{
				GetContext().InitializeProgram(GetSelection().thf.Value);
				item.iej(HasCadAccess(item, GetContext()));
				ApplyEnvironmentSettings();
				SyncSite();
			}
		}

		string dataPath = GetDataPath();
		// The event arguments carry the new selection, IsFinal true, IsCancelled true and a
		// message built from the data path.
		SelectionEventArgs args = new SelectionEventArgs
		{
			IsFinal = true,
			Result = GetSelection(),
			Message = dataPath + StringResolver.ResolveString(-1736858350),
			IsCancelled = true
		};

		Logger.Info(string.Format(StringResolver.ResolveString(-1736836620), GetSelection()), null);

		if (GetSelection().iel())
		{
			dz.ExecuteWithLogging(GetProject().GetKey(), GetContext()?.GetActiveProgram(), false);
		}

		// Subscribers get a null sender and are called after the logging step for sites.
		_projectChanged?.Invoke(null, args);
	}

	private void ApplyEnvironmentSettings()
	{
		// Mode 1 only for a project selection in the Prod or Stage environment; every other case,
		// sites included, uses mode 0.
		if (GetSelection().iem() && (GetEnvironment() == PluginEnvironment.Prod || GetEnvironment() == PluginEnvironment.Stage))
		{
			GetDataService().SetMode(1);
		}
		else
		{
			GetDataService().SetMode(0);
		}

		GetContext().PrepareRequest(this);
	}

	/// <summary>
	/// Reloads CAD rights and the blocked flag from the active program's saved setting for the
	/// selected site; without a site id it only logs a fatal message.
	/// </summary>
	public void RefreshSelectionRights()
	{
		EntityId? siteId = GetSelectionSiteId();
		if (siteId.HasValue)
		{
			PluginProjectSetting setting = GetContext().GetActiveProgram().gan(siteId.Value);
			GetSelection().ien(setting.CADRights, setting.IsBlocked);
			return;
		}

		Logger.Fatal(StringResolver.ResolveString(-1736836825), null);
	}

	/// <summary>
	/// Collects projects from every layout; a layout that fails is logged and skipped, so the list
	/// may be partial or empty but is never null.
	/// </summary>
	public List<bif> GetAvailableProjects()
	{
		List<bif> projects = new List<bif>();
		string userId = GetProject().GetKey();

		foreach (ExportOptions options in GetDataService().GetLayouts())
		{
			try
			{
				IProjectRepository repository;
				// A locked or missing selection queries kb by layout language, otherwise yb by
				// program type and the layout's tis.
				if (IsSelectionLocked())
				{
					repository = new kb(userId, options.GetLanguage(), null);
				}
				else
				{
					repository = new yb(userId, ExportConfig2.GetProgramType(), options.tis, null);
				}

				List<bif> found = repository.GetProjects();
				projects.AddRange(found);
			}
			catch (ApiClientBase.NetworkException ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736836741), ex);
			}
			catch (ApiClientBase.ServiceException ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736836980), ex);
			}
			catch (ApiClientBase.AccessException ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736836915), ex);
			}
			catch (Exception ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736837105), ex);
			}
		}

		return projects;
	}

	/// <summary>
	/// Chooses between the last used product and the last saved setting as the source of the
	/// previous selection.
	/// </summary>
	private ProjectRef FindLastProject()
	{
		ProductItem product = GetLastProduct();
		if (product == null)
		{
			return FindLastSetting();
		}

		PluginUserData userData = GetContext().GetActiveProgram().GetUserData(GetUser()?.Guid);
		DateTime? lastProjectOpen = userData?.LastLogProjectOpen;
		// Settings win when the user opened a project at or after the product's last use; for
		// example a project opened at 10:00 with the product last used at 09:00 goes to
		// FindLastSetting.
		bool openedAfterProduct = lastProjectOpen.HasValue && lastProjectOpen.GetValueOrDefault() >= product.LastUseDate;
		bool hasProjectOpen = userData != null && userData.LastLogProjectOpen.HasValue;

		if (hasProjectOpen & openedAfterProduct)
		{
			return FindLastSetting();
		}

		// Matches the product's SiteUserId against each project's tno; no match means no restored
		// selection.
		bif found = GetAvailableProjects()?.Find(project => project.tno == product.SiteUserId);
		if (found == null)
		{
			return null;
		}

		ProjectRef selection = new ProjectRef(found);
		selection.iek(product);
		selection.iej(HasCadAccess(selection, GetContext()));
		return selection;
	}

	/// <summary>
	/// Restores a selection by matching the saved SiteID against each available project's tnm;
	/// unlike the product path it does not set CAD access.
	/// </summary>
	private ProjectRef FindLastSetting()
	{
		PluginProjectSetting setting = GetLastProjectSetting();
		if (setting == null)
		{
			return null;
		}

		bif found = GetAvailableProjects()?.Find(project => project.tnm == setting.SiteID);
		if (found == null)
		{
			return null;
		}

		ProjectRef selection = new ProjectRef(found);
		selection.iek(setting);
		return selection;
	}

	private void SyncSite()
	{
		// Nothing to check without a site id or when that id is negative as a long.
		if (!GetSelection().thf.HasValue || (long)GetSelection().thf.Value < 0L)
		{
			return;
		}

		try
		{
			GetContext().GetActiveProgram()?.CheckConnection();
		}
		catch (CadProgramConnectionBase.RpcAuthError ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736837049), ex);
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736841314), ex);
		}
	}

	/// <summary>
	/// Only the settings read is inside the try; an error there is logged and null is returned.
	/// </summary>
	private PluginProjectSetting GetLastProjectSetting()
	{
		Logger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.ResolveString(-1736841255), null);
		CadProgramConnectionBase connection = GetContext().GetActiveProgram();
		Logger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.ResolveString(-1736841410), null);

		try
		{
			PluginProjectSetting setting = connection.GetProjectSetting(GetUser()?.Guid);
			Logger.Debug(MethodBase.GetCurrentMethod()?.Name + StringResolver.ResolveString(-1736841441) + setting?.ProjectName, null);
			return setting;
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736841351), ex);
		}

		return null;
	}

	/// <summary>
	/// Any error is logged and yields null, which makes FindLastProject fall back to saved
	/// settings.
	/// </summary>
	private ProductItem GetLastProduct()
	{
		try
		{
			return GetContext().GetRequestContext().GetLastProduct(GetProject().GetKey());
		}
		catch (Exception ex)
		{
			Logger.Error(StringResolver.ResolveString(-1736841390), ex);
		}

		return null;
	}
	#endregion Assignment methods
}
