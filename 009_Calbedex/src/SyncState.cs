/*
 * Holds an optional sync token and sync time; each getter returns what its setter last stored, or
 * null before any set.
 */
using System;

public sealed class SyncState
{

    private Identifier2? _syncToken;
    private DateTime? _syncTime;

    public Identifier2? GetSyncToken()
    {
        return _syncToken;
    }

    public void SetSyncToken(Identifier2? token)
    {
        _syncToken = token;
    }

    public DateTime? GetSyncTime()
    {
        return _syncTime;
    }

    public void SetSyncTime(DateTime? dt)
    {
        _syncTime = dt;
    }

}
