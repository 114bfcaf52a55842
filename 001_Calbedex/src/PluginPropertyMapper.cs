/*
 * Maps a list of CAD_BoxProperty to a new list of PluginWeb_Property through
 * PluginWeb_Property.From, with one result per input, in the same order.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class PluginPropertyMapper
{
    public static List<PluginWeb_Property> ToPluginProperties(this List<CAD_BoxProperty> props)
    {
        List<PluginWeb_Property> result = new List<PluginWeb_Property>();
        props.ForEach((CAD_BoxProperty prop) => result.Add(PluginWeb_Property.From(prop)));
        return result;
    }
}
