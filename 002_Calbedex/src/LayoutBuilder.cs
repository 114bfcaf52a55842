/*
 * Builds a PluginWeb_UploadLayout and keeps the button providers behind it, so a button id can
 * later be resolved back to its provider. BuildLayout starts a fresh LayoutState. The default
 * contributor fills it first, then each registered contributor in the order added, all through its
 * IUploadCallbacks surface. The columns and buttons are then sorted by SortPriority. GetButton
 * reads whatever state the latest BuildLayout left behind, so it returns null before the first
 * build.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class LayoutBuilder
{
    /// <summary>
    /// Replaced on every BuildLayout call, so buttons registered by an earlier build stop resolving
    /// once a new build starts.
    /// </summary>
    private LayoutState _state;
    /// <summary>
    /// Run after the default contributor on each build; a handler added twice runs twice.
    /// </summary>
    private readonly List<IMappingHandler> _contributors = new List<IMappingHandler>();

    public void AddContributor(IMappingHandler contributor)
    {
        _contributors.Add(contributor);
    }

    internal ICustomButtonProvider GetButton(string id)
    {
        if (_state == null || !_state.Buttons().ContainsKey(id))
        {
            return null;
        }
        return _state.Buttons()[id];
    }

    internal PluginWeb_UploadLayout BuildLayout(AppContext context, List<BoxProperty> properties)
    {
        _state = LayoutState.Create();
        new DefaultLayoutContributor().Contribute(_state, context, properties);
        foreach (IMappingHandler contributor in _contributors)
        {
            contributor.HandleMapping(_state, context, properties);
        }

        // OrderBy is a stable sort, so items with equal SortPriority keep the order in which the
        // contributors added them.
        _state.Layout.CustomColumns = _state.Layout.CustomColumns.OrderBy(column => column.SortPriority).ToList();
        _state.Layout.CustomButtons = _state.Layout.CustomButtons.OrderBy(button => button.SortPriority).ToList();
        return _state.Layout;
    }

    private sealed class LayoutState : IUploadCallbacks
    {
        internal PluginWeb_UploadLayout Layout;
        /// <summary>
        /// Keyed by button id; it holds only buttons that were also added to Layout.CustomButtons,
        /// so the two stay in step.
        /// </summary>
        private readonly Dictionary<string, ICustomButtonProvider> _buttons = new Dictionary<string, ICustomButtonProvider>();

        private LayoutState()
        {
        }

        internal static LayoutState Create()
        {
            LayoutState state = new LayoutState();
            state.Layout = new PluginWeb_UploadLayout();
            state.Layout.CustomButtons = new List<PluginWeb_CustomButton>();
            state.Layout.CustomColumns = new List<PluginWeb_CustomColumn>();
            // The layout flags are read from user config and plugin settings when the state is
            // created, so each build picks up their current values.
            state.Layout.ShowSplashScreen = UserConfig.GetAndSetProperty<bool>(config => config.FirstTimeOpeningUpload, false);
            state.Layout.DisplayViews = UserConfig.GetProperty<bool>(config => config.ShowViewsInUI);
            state.Layout.EnableUseOldUploadButton = !PluginSettings.IsEnabled(PluginConfigKey.HideOldUpload);
            return state;
        }

        public IReadOnlyDictionary<string, ICustomButtonProvider> Buttons()
        {
            return _buttons;
        }

        public void OnCustomColumnAdded(PluginWeb_CustomColumn column)
        {
            if (Layout == null || column == null)
            {
                return;
            }

            // A column whose PropertyDefinitionMasterId is already present is dropped and logged
            // with its name and id, so the first contributor to add a given id wins.
            if (Layout.CustomColumns.Find(existing => (long)existing.PropertyDefinitionMasterId == (long)column.PropertyDefinitionMasterId) == null)
            {
                Layout.CustomColumns.Add(column);
                return;
            }
            Logger.Info(string.Format(StringResolver.ResolveString(-1736893739), column.Name, column.PropertyDefinitionMasterId), null);
        }

        public void AddCustomButton(ICustomButtonProvider provider)
        {
            if (provider == null || Layout == null)
            {
                return;
            }

            PluginWeb_CustomButton button = provider.GetCustomButton();
            if (button == null)
            {
                Logger.Error(string.Format(StringResolver.ResolveString(-1736893836), button?.Id, provider), null);
                return;
            }

            // A duplicate id is logged and rejected and the first provider is kept, so GetButton
            // resolves each id to exactly one provider.
            if (_buttons.ContainsKey(button.Id))
            {
                Logger.Error(StringResolver.ResolveString(-1736893975) + button.Id, null);
                return;
            }

            Layout.CustomButtons.Add(button);
            _buttons.Add(button.Id, provider);
        }

        public void SetBusy(bool busy)
        {
            if (Layout != null)
            {
                Layout.DisplayViewSlider = busy;
            }
        }
    }
}
