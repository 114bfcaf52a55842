/*
 * Supplies a custom button and applies buttons to a list of ids taken from a mapping source.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICustomButtonHost
{
    PluginWeb_CustomButton GetCustomButton();
    void ApplyButtons(MappingSource source, List<string> ids);
}
