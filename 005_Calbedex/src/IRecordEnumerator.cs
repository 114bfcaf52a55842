using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

internal interface IRecordEnumerator<T> : IStateHolder, IRefreshable
{
    /// <summary>
    /// Hides the base GetState with a typed version for T.
    /// </summary>
    new T GetState();
}
