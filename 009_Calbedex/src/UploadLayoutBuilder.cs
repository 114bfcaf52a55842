/*
 * Builds an upload layout of custom buttons and columns and remembers which plugin owns each
 * button. BuildLayout starts a fresh LayoutContext. A BoxColumnMapper and then every added
 * contributor configure it, and both lists are sorted by SortPriority. FindButton only sees the
 * most recent build and returns null before the first one.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadLayoutBuilder
{
	private sealed class LayoutContext : IColumnConfigurator
	{
		internal PluginWeb_UploadLayout Layout;

		private readonly Dictionary<string, PluginBase> buttonsById = new Dictionary<string, PluginBase>();

		private LayoutContext()
		{
		}

		internal static LayoutContext Create()
		{
			return new LayoutContext
			{
				Layout = new PluginWeb_UploadLayout
				{
					CustomButtons = new List<PluginWeb_CustomButton>(),
					CustomColumns = new List<PluginWeb_CustomColumn>(),
					ShowSplashScreen = UserConfig.GetAndSetProperty<bool>(config => config.FirstTimeOpeningUpload, false),
					DisplayViews = UserConfig.GetProperty<bool>(config => config.ShowViewsInUI)
				}
			};
		}

		public IReadOnlyDictionary<string, PluginBase> GetButtons()
		{
			return buttonsById;
		}

		public void AddCustomColumn(PluginWeb_CustomColumn column)
		{
			if (Layout != null && column != null)
			{
				// Columns are de-duplicated by PropertyDefinitionMasterId. A later column with the
				// same id is logged and dropped, so the first one added wins.
				if (Layout.CustomColumns.Find(existing => existing.PropertyDefinitionMasterId == column.PropertyDefinitionMasterId) == null)
				{
					Layout.CustomColumns.Add(column);
				}
				else
				{
					FileLogger.Debug($"Tried to add a PluginWeb_CustomColumn with NAME={column.Name}, PropertyDefinitionMasterId={column.PropertyDefinitionMasterId} to list that already exists and contains the column", null);
				}
			}
		}

		public void SetPlugin(PluginBase plugin)
		{
			if (plugin == null || Layout == null)
			{
				return;
			}
			// A button goes into both the layout list and buttonsById. If the button is null or
			// its Id repeats, this is logged and neither is changed, so the first plugin for an id
			// keeps it.
			PluginWeb_CustomButton button = plugin.GetButton();
			if (button == null)
			{
				FileLogger.Error($"Not adding button since instance of {plugin} does not contain a config", null);
			}
			else if (buttonsById.ContainsKey(button.Id))
			{
				FileLogger.Error("Dictionary of buttons contains button with id " + button.Id, null);
			}
			else
			{
				Layout.CustomButtons.Add(button);
				buttonsById.Add(button.Id, plugin);
			}
		}

		public void SetColumnsVisible(bool visible)
		{
			if (Layout != null)
			{
				Layout.DisplayViewSlider = visible;
				// Turning the slider off forces DisplayViews to true. Turning it on keeps the
				// value already held.
				Layout.DisplayViews = (Layout.DisplayViewSlider ? Layout.DisplayViews : true);
			}
		}
	}

	private LayoutContext layoutContext;

	private readonly List<IUploadService> contributors = new List<IUploadService>();

	public void AddContributor(IUploadService contributor)
	{
		contributors.Add(contributor);
	}

	internal PluginBase FindButton(string id)
	{
		if (layoutContext != null && layoutContext.GetButtons().ContainsKey(id))
		{
			return layoutContext.GetButtons()[id];
		}
		return null;
	}

	internal PluginWeb_UploadLayout BuildLayout(UploadPluginBase plugin, List<BoxProperty> properties)
	{
		// Each build replaces the context, so buttons from an earlier build can no longer be
		// found.
		layoutContext = LayoutContext.Create();
		new BoxColumnMapper().Configure(layoutContext, plugin, properties);
		foreach (IUploadService item in contributors)
		{
			item.Configure(layoutContext, plugin, properties);
		}
		// OrderBy is a stable sort, so items with equal SortPriority keep the order in which the
		// mapper and contributors added them.
		layoutContext.Layout.CustomColumns = layoutContext.Layout.CustomColumns.OrderBy((PluginWeb_CustomColumn r) => r.SortPriority).ToList();
		layoutContext.Layout.CustomButtons = layoutContext.Layout.CustomButtons.OrderBy((PluginWeb_CustomButton r) => r.SortPriority).ToList();
		return layoutContext.Layout;
	}
}
