using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IUserSessionProvider
{
    RenderOptions GetRenderOptions();
}
