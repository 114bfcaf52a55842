/*
 * Holds two nullable values, a project ID and a date-time, both null until set. Nothing ties them
 * together, so either may be set without the other.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginUserData
    {
        #region Log open project

        private long? _latestProjectId;

        public long? LatestProjectID
        {
            get { return _latestProjectId; }
            set { _latestProjectId = value; }
        }

        private DateTime? _lastLogProjectOpen;

        public DateTime? LastLogProjectOpen
        {
            get { return _lastLogProjectOpen; }
            set { _lastLogProjectOpen = value; }
        }

        #endregion
    }
}
