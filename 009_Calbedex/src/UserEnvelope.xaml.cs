/*
 * Adapts a list of recent uploads into the project-selector commands and render settings a web
 * view uses. GetProjectsAction maps each upload to a WebViewProject, using its FileSize as the ID.
 * SelectProjectAction maps a chosen ID back to the upload and calls the supplied click callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalbeZa.Core.SharedCommands;

internal sealed class ProjectSelectorAdapter : IUserSessionProvider
{
	private readonly string _serviceURL;
	private readonly ProjectSelectorCommands _projectSelectorCommands;

	public ProjectSelectorAdapter(
			Action<UploadItem> onProjectClick,
			List<UploadItem> recentProjects,
			string serviceURL)
	{
		_serviceURL = serviceURL;
		_projectSelectorCommands = new ProjectSelectorCommands
		{
			GetProjectsAction = () => recentProjects.Select(p => new WebViewProject()
			{
				ID = (Identifier2)p.FileSize,
				Name = p.FileName,
				IsFavorited = p.IsFavorite(),
				PhotoURL = p.GetPhotoUrl(),
				IsBuild = p.Parts.Contains(ApplicationCode.Build) || p.Parts.Contains(ApplicationCode.Field)
			}).ToList(),

			SelectProjectAction = project =>
			{
				// Matches on FileSize, so with duplicate sizes the first upload in list order
				// wins. When nothing matches, null is passed to onProjectClick.
				var selected = recentProjects.FirstOrDefault(p => p.FileSize == (long)project.ID);
				// Execute the user select callback
				onProjectClick(selected);
			}
		};
	}


	public RenderOptions GetRenderOptions()
	{
		var full = new RenderOptions();
		full.SetLeft(725);
		full.SetWidth(750);
		// Environment name setting
		full.SetName("CyneLin");
		// Set the startup URL slug
		full.SetDescription(new Uri(_serviceURL + "Projects/Projects/Single/").ToString());
		FileLogger.Debug("Nuggy.Url: " + full.GetDescription(), null);
		// Set the router behvior to include the project selector. Additional commands may be added
		full.SetLayers(new List<PluginCommands>() { _projectSelectorCommands });
		return full;
	}
}
