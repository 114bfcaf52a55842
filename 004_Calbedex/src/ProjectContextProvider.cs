/// <summary>
/// Holds the registered viewer panel and builds a FileScope from its model, project name and
/// current selection id. It returns null when no panel is registered or nothing is selected.
/// </summary>
internal sealed class ProjectContextProvider : IViewRegistry
{
	private IViewerPanel viewerPanel;

	public void Register(IViewerPanel panel)
	{
		viewerPanel = panel;
	}

	public void Unregister()
	{
		viewerPanel = null;
	}

	public IDataServiceSource CreateFileScope()
	{
		if (viewerPanel != null)
		{
			EntityId? utp = viewerPanel.GetSelection().sba()?.utp;
			if (utp.HasValue)
			{
				return new FileScope(viewerPanel.GetModel().fgd(), viewerPanel.GetProjectName(), utp.Value);
			}
		}

		return null;
	}
}
