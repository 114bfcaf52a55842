using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

internal interface IDeferredExecutor
{
    void ScheduleAction(string key, Action action);
    /// <summary>
    /// Actions are filed under a string key, and CancelAll drops every scheduled action whatever
    /// its key.
    /// </summary>
    void ScheduleRepeating(string key, Action action);
    void CancelAll();
}
