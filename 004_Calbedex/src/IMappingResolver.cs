using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IMappingResolver
{
    ExportResponse ResolveMapping(MappingRequest request, List<ContentFolder> folders);
}
