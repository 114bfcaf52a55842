// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI
{
/// <summary>A request that the host runs its handler when the host is idle.</summary>
public class ExternalEvent : IDisposable
{
    private readonly IExternalEventHandler handler;

    private ExternalEvent(IExternalEventHandler handler)
    {
        this.handler = handler;
    }

    public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

    public ExternalEventRequest Raise() => ExternalEventRequest.Accepted;

    public void Dispose()
    {
    }
}
}
