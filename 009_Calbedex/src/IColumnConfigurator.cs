using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IColumnConfigurator
{
    void AddCustomColumn(PluginWeb_CustomColumn column);
    void SetPlugin(PluginBase plugin);
    void SetColumnsVisible(bool visible);
}
