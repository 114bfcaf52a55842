/*
 * Starts and stops a plugin, exposes its services, program resolver, state and context, and adds
 * or removes plugin items. Selection-changed, refreshed and closed events each have an Add handler
 * method and a matching Remove for detaching the same handler.
 */
using System;

public interface IPluginController : IPluginContext
{
    PluginServices GetServices();
    IProgramResolver GetProgramResolver();
    PluginState GetState();
    PluginContextData GetContext();
    void AddSelectionChangedHandler(EventHandler<StatusChangedEventArgs> handler);
    void RemoveSelectionChangedHandler(EventHandler<StatusChangedEventArgs> handler);
    void AddRefreshedHandler(EventHandler<EventArgs> handler);
    void RemoveRefreshedHandler(EventHandler<EventArgs> handler);
    void AddClosedHandler(EventHandler<ClosedEventArgs> handler);
    void RemoveClosedHandler(EventHandler<ClosedEventArgs> handler);
    void Start();
    void AddItem(PluginItem item);
    void RemoveItem(PluginItem item);
    void Stop();
}
