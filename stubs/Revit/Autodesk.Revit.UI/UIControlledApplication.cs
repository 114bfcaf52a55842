// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
/// <summary>The host as an external application sees it at startup: ribbon, dockable panes and events.</summary>
public class UIControlledApplication
{
    private readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();

    public UIControlledApplication(ControlledApplication controlledApplication, AddInId activeAddInId)
    {
        ControlledApplication = controlledApplication;
        ActiveAddInId = activeAddInId;
    }

    public ControlledApplication ControlledApplication { get; }

    public AddInId ActiveAddInId { get; }

    public event EventHandler<ViewActivatedEventArgs> ViewActivated;

    public event EventHandler<DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;

    public void CreateRibbonTab(string tabName)
    {
        if (string.IsNullOrEmpty(tabName))
        {
            throw new System.ArgumentNullException(nameof(tabName));
        }
        if (tabs.ContainsKey(tabName))
        {
            throw new Autodesk.Revit.Exceptions.ArgumentException("A tab named " + tabName + " already exists.");
        }
        tabs.Add(tabName, new List<RibbonPanel>());
    }

    public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
    {
        if (tabName == null || !tabs.TryGetValue(tabName, out List<RibbonPanel> panels))
        {
            throw new Autodesk.Revit.Exceptions.ArgumentException("There is no tab named " + tabName + ".");
        }
        RibbonPanel panel = new RibbonPanel(panelName);
        panels.Add(panel);
        return panel;
    }

    public List<RibbonPanel> GetRibbonPanels(string tabName) => new List<RibbonPanel>(tabs[tabName]);

    /// <summary>Not in the host's API: the stand-in's way to list the tabs that add-ins created.</summary>
    public IEnumerable<string> GetRibbonTabNames() => tabs.Keys;

    public void RegisterDockablePane(DockablePaneId id, string windowTitle, IDockablePaneProvider provider)
    {
        DockablePane.Register(id);
        DockablePane.Get(id).VisibilityChanged += (pane, shown) => DockableFrameVisibilityChanged?.Invoke(this, new DockableFrameVisibilityChangedEventArgs(pane.Id, shown));
        provider.SetupDockablePane(new DockablePaneProviderData());
    }

    public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(id);
}
}
