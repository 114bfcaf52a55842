/*
 * Carries two nullable values for a plugin user, a latest project ID and a last project-open time,
 * each a plain get/set over a private field; both start null, so null means the value was never
 * set.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginUserData
    {
        private long? _latestProjectID;
        private DateTime? _lastLogProjectOpen;

        public long? LatestProjectID
        {
            get
            {
                return this._latestProjectID;
            }
            set
            {
                this._latestProjectID = value;
            }
        }

        public DateTime? LastLogProjectOpen
        {
            get
            {
                return this._lastLogProjectOpen;
            }
            set
            {
                this._lastLogProjectOpen = value;
            }
        }
    }
}
