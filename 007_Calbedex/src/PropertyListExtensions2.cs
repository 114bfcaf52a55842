/*
 * Builds lists of PluginWeb_Property by passing either box properties or node and display-info
 * pairs through PluginWeb_Property.From.
 */
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Provides methods for converting property lists to web properties.
/// </summary>
internal static class PropertyListExtensions2
{
	public static List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property> ToPropertyList(this List<BoxCadProperty> properties)
	{
		// Each property fills both arguments of From, and the output keeps the input order.
		return properties.ConvertAll(property => Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property.From(property, property));
	}

	public static List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property> ToFilteredPropertyList(this List<IFileNode> nodes, List<IDisplayInfo> infos)
	{
		// A null infos gives null; each info pairs with the first node whose GetUser matches, or
		// null if none does.
		return infos?.ConvertAll(info => Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property.From(nodes.FirstOrDefault(node => node.GetUser() == info.GetUser()), info));
	}
}
