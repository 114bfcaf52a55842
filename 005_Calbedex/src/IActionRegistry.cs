using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

internal interface IActionRegistry
{
    void RegisterAction(string name, Action action);
    /// <summary>
    /// The action is given along with its name, so an unregister can target one handler out of
    /// several that share a name.
    /// </summary>
    void UnregisterAction(string name, Action action);
    void ClearActions();
}
