using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IClashItem : INamedItem
{
    Vector3 GetLocation();
    Vector3 GetDirection();
    double GetTolerance();
    bool IsResolved();
}
