using System;

internal sealed class UploadSession : ServiceHost
{
	private ProjectContext projectContext;

	/// <summary>
	/// Created on first use from ndt() and reused for the rest of the session.
	/// </summary>
	private ProjectContext GetProjectContext()
	{
		if (projectContext == null)
		{
			projectContext = new ProjectContext(ndt());
		}
		return projectContext;
	}

	protected override CommandBundle RunUpload()
	{
		using (MessageBoxHelper.lox().GetOrOpenDocument(LocalizedStrings.ewm))
		{
			// OnViewModeSelected is the callback for the chosen view mode, and the value nlg
			// returns becomes the bundle's Target.
			afi target = GetProjectContext().nlg(new Action<ViewMode>(OnViewModeSelected));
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
		// If nlh rejects the chosen view mode, nothing is scheduled.
		if (!GetProjectContext().nlh(runner.Item))
		{
			return;
		}
		abh.hwy(new Action(runner.Run), null);
	}

	protected override bool CanRun()
	{
		return MessageBoxHelper.low().GetCredentials() != null;
	}

	protected override void Start()
	{
		abh.hwy(new Action(delegate
		{
			ndh().AddSessionEndedHandler(new EventHandler(OnSessionEnded));
			ErrorLogger.rbu(StringLookup.sof(-603260290), null);
			ndj().Attach(ndh());
		}), null);
	}

	protected override void OnBeforeClose()
	{
		ndj().Start();
		ndp();
	}

	protected override void Cleanup()
	{
	}

	protected override void OnStatusChanged(string updateId, bde.NotificationKind kind, int total)
	{
	}

	/// <summary>
	/// The handler removes itself, so it runs at most once per subscription before ndp() is called.
	/// </summary>
	private void OnSessionEnded(object sender, EventArgs e)
	{
		ErrorLogger.rbu(StringLookup.sof(-603286610), null);
		if (ndh() != null)
		{
			ndh().RemoveSessionEndedHandler(new EventHandler(OnSessionEnded));
		}
		ndp();
	}

	private sealed class UploadRunner
	{
		public UploadSession Owner;

		public ViewMode Item;

		internal void Run()
		{
			try
			{
				Owner.ndt().__n0b8ec358451d4f3d28026018(Item);
			}
			catch (Exception exception)
			{
				// The log line includes the view mode's usr, or nothing when Item is null.
				// Returning here means the finishing step runs only after a successful upload.
				ErrorLogger.rbx(StringLookup.sof(-603286723) + ((Item == null) ? null : Item.usr) + StringLookup.sof(-603286545) + exception.Message, exception);
				return;
			}
			Owner.OnBeforeClose();
		}
	}
}
