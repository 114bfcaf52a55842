/*
 * Builds an upload-screen layout: a fresh context is filled with columns and buttons by column
 * mappers, then both lists are sorted by SortPriority. Callers Register mappers, call Build, and
 * may then look up a button's provider by Id through GetButton, which reads the context left by
 * the latest Build. The context keeps the first column per PropertyDefinitionMasterId and the
 * first button per Id, logging and dropping later ones, so the order in which mappers run decides
 * which entry wins.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class LayoutBuilder
{
	/// <summary>
	/// Null until the first Build, so GetButton returns null before then; each Build replaces it,
	/// dropping earlier button lookups.
	/// </summary>
	private LayoutContext _context;
	private readonly List<IColumnMapper> _mappers = new List<IColumnMapper>();

	public LayoutBuilder()
	{
	}

	public void Register(IColumnMapper mapper)
	{
		_mappers.Add(mapper);
	}

	internal ICustomButtonProvider GetButton(string id)
	{
		if (_context == null)
			return null;

		var buttons = _context.GetButtonMap();
		if (!buttons.ContainsKey(id))
			return null;

		return _context.GetButtonMap()[id];
	}

	internal PluginWeb_UploadLayout Build(UploadCoordinator coordinator, List<FileUploadHandler> handlers)
	{
		// A new context per call keeps columns and buttons from a previous Build out of this one.
		_context = LayoutContext.Create();
		// This instance runs before every registered mapper, so on a duplicate key its entry is
		// the one kept.
		new nk().ApplyColumns(_context, coordinator, handlers);
		foreach (var mapper in _mappers)
		{
			mapper.ApplyColumns(_context, coordinator, handlers);
		}

		// OrderBy is a stable sort, so entries with equal SortPriority keep the order in which
		// they were added.
		_context.Layout.CustomColumns = _context.Layout.CustomColumns.OrderBy(column => column.SortPriority).ToList();
		_context.Layout.CustomButtons = _context.Layout.CustomButtons.OrderBy(button => button.SortPriority).ToList();
		return _context.Layout;
	}

	private sealed class LayoutContext : IColumnConfigurer
	{
		internal PluginWeb_UploadLayout Layout;
		private readonly Dictionary<string, ICustomButtonProvider> _buttons = new Dictionary<string, ICustomButtonProvider>();

		private LayoutContext()
		{
		}

		internal static LayoutContext Create()
		{
			var context = new LayoutContext();
			context.Layout = new PluginWeb_UploadLayout();
			context.Layout.CustomButtons = new List<PluginWeb_CustomButton>();
			context.Layout.CustomColumns = new List<PluginWeb_CustomColumn>();
			context.Layout.ShowSplashScreen = UserConfig.GetAndSetProperty<bool>(config => config.FirstTimeOpeningUpload, false);
			context.Layout.DisplayViews = UserConfig.GetProperty<bool>(config => config.ShowViewsInUI);
			context.Layout.EnableUseOldUploadButton = !PluginConfigCache.GetBool(PluginConfigKey.HideOldUpload);
			return context;
		}

		public IReadOnlyDictionary<string, ICustomButtonProvider> GetButtonMap()
		{
			return _buttons;
		}

		public void AddColumn(PluginWeb_CustomColumn column)
		{
			if (Layout == null || column == null)
				return;

			// Find returns null only when no column shares the master id; e.g. a second column
			// with id 7 is logged and not added.
			if (Layout.CustomColumns.Find(existing => existing.PropertyDefinitionMasterId == column.PropertyDefinitionMasterId) == null)
			{
				Layout.CustomColumns.Add(column);
				return;
			}

			FileLogger.Info(string.Format(StringResolver.Resolve(539567814), column.Name, column.PropertyDefinitionMasterId), null);
		}

		public void AddButton(ICustomButtonProvider provider)
		{
			if (provider == null || Layout == null)
				return;

			var button = provider.GetButton();
			if (button == null)
			{
				FileLogger.Error(string.Format(StringResolver.Resolve(539567719), (object)null, provider), null);
				return;
			}

			// The first provider for an Id is kept, and the list and map are added to together so
			// they stay in step.
			if (_buttons.ContainsKey(button.Id))
			{
				FileLogger.Error(StringResolver.Resolve(539567610) + button.Id, null);
				return;
			}

			Layout.CustomButtons.Add(button);
			_buttons.Add(button.Id, provider);
		}

		public void SetVisible(bool visible)
		{
			if (Layout == null)
				return;

			Layout.DisplayViewSlider = visible;
		}
	}
}
