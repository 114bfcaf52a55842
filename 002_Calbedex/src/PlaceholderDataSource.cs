/*
 * Implements IRecordSource by forwarding the name and linked id to static PluginSession getters,
 * and relays scale changes to the ScaleChanged delegate.
 */
using System;

sealed class PlaceholderDataSource : IRecordSource {
    #region meths_public
    public string GetName()
    {
        return PluginSession.GetProjectId();
    }

    public Nullable<EntityId> GetLinkedId()
    {
        return PluginSession.GetSelectionSiteId();
    }

    public void SetScale(double percent)
    {
        // Does nothing when no handler is attached.
        ScaleChanged?.Invoke(percent);
    }
    #endregion

    #region helper_fields
    public Action<double> ScaleChanged;
    #endregion
}
