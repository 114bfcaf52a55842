using System;

internal sealed class UploadSession : ServiceHost
{
	private ProjectContext projectContext;

	/// <summary>
	/// Created on first use from GetSession() and reused for the rest of the session.
	/// </summary>
	private ProjectContext GetProjectContext()
	{
		if (projectContext == null)
		{
			projectContext = new ProjectContext(GetSession());
		}
		return projectContext;
	}

	protected override CommandBundle RunUpload()
	{
		using (MessageBoxHelper.GetService().GetOrOpenDocument(LocalizedStrings.ewm))
		{
			// OnViewModeSelected is the callback for the chosen view mode, and the value CreateWebView
			// returns becomes the bundle's Target.
			afi target = GetProjectContext().CreateWebView(new Action<ViewMode>(OnViewModeSelected));
			CommandBundle result = default(CommandBundle);
			result.Target = target;
			return result;
		}
	}

	private void OnViewModeSelected(ViewMode viewMode)
	{
		UploadRunner runner = new UploadRunner();
		runner.Owner = this;
		runner.Item = viewMode;
		// If HandleSelection rejects the chosen view mode, nothing is scheduled.
		if (!GetProjectContext().HandleSelection(runner.Item))
		{
			return;
		}
		abh.Send(new Action(runner.Run), null);
	}

	protected override bool CanRun()
	{
		return MessageBoxHelper.GetServiceInfo().GetCredentials() != null;
	}

	protected override void Start()
	{
		abh.Send(new Action(delegate
		{
			GetView().AddSessionEndedHandler(new EventHandler(OnSessionEnded));
			ErrorLogger.LogDebug(StringLookup.sof(-603260290), null);
			GetFactory().Attach(GetView());
		}), null);
	}

	protected override void OnBeforeClose()
	{
		GetFactory().Start();
		Close2();
	}

	protected override void Cleanup()
	{
	}

	protected override void OnStatusChanged(string updateId, bde.NotificationKind kind, int total)
	{
	}

	/// <summary>
	/// The handler removes itself, so it runs at most once per subscription before Close2() is called.
	/// </summary>
	private void OnSessionEnded(object sender, EventArgs e)
	{
		ErrorLogger.LogDebug(StringLookup.sof(-603286610), null);
		if (GetView() != null)
		{
			GetView().RemoveSessionEndedHandler(new EventHandler(OnSessionEnded));
		}
		Close2();
	}

	private sealed class UploadRunner
	{
		public UploadSession Owner;

		public ViewMode Item;

		internal void Run()
		{
			try
			{
				Owner.GetSession().AddChild(Item);
			}
			catch (Exception exception)
			{
				// The log line includes the view mode's usr, or nothing when Item is null.
				// Returning here means the finishing step runs only after a successful upload.
				ErrorLogger.LogError(StringLookup.sof(-603286723) + ((Item == null) ? null : Item.usr) + StringLookup.sof(-603286545) + exception.Message, exception);
				return;
			}
			Owner.OnBeforeClose();
		}
	}
}
