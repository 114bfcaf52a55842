// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
/// <summary>A registered dockable pane. Panes are registered once per process, by id.</summary>
public class DockablePane : IDisposable
{
    private static readonly Dictionary<DockablePaneId, DockablePane> Registered = new Dictionary<DockablePaneId, DockablePane>();

    private bool shown;

    internal DockablePane(DockablePaneId id)
    {
        Id = id;
    }

    public DockablePaneId Id { get; }

    internal event Action<DockablePane, bool> VisibilityChanged;

    public static bool PaneExists(DockablePaneId id)
    {
        lock (Registered)
        {
            return Registered.ContainsKey(id);
        }
    }

    internal static void Register(DockablePaneId id)
    {
        lock (Registered)
        {
            if (Registered.ContainsKey(id))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException("A dockable pane with id " + id + " is already registered.");
            }
            Registered.Add(id, new DockablePane(id));
        }
    }

    internal static DockablePane Get(DockablePaneId id)
    {
        lock (Registered)
        {
            if (!Registered.TryGetValue(id, out DockablePane pane))
            {
                throw new Autodesk.Revit.Exceptions.ArgumentException("No dockable pane with id " + id + " is registered.");
            }
            return pane;
        }
    }

    public bool IsShown() => shown;

    public void Show() => SetShown(true);

    public void Hide() => SetShown(false);

    private void SetShown(bool value)
    {
        if (shown != value)
        {
            shown = value;
            VisibilityChanged?.Invoke(this, value);
        }
    }

    public void Dispose()
    {
        shown = false;
    }
}
}
