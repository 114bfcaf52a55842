/// <summary>
/// Copies the last project-open time into a SyncState as the sync time and the latest project ID as
/// the token. A null input gives null.
/// </summary>
internal static class ProjectStateMapping {
    internal static SyncState ToProjectInfo(this UserPreferences preferences) {
        if (preferences == null) {
            return null;
        }
        SyncState state = new SyncState();
        state.SetSyncTime(preferences.LastLogProjectOpen);
        state.SetSyncToken((Identifier2?)preferences.LatestProjectID);
        return state;
    }
}
