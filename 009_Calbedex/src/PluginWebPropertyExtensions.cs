/*
 * Extension methods that build PluginWeb_Property lists, either from property values alone or by
 * pairing each category with a matching definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

internal static class PluginWebPropertyExtensions
{
    public static List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property> ToPluginWebProperties(this List<BoxPropertyValue> values)
    {
        // Each value is passed as both arguments to From.
        return values.ConvertAll(
            (BoxPropertyValue mapping) => Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property.From(mapping, mapping));
    }

    public static List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property> ToPluginWebProperties(this List<PropertyDefinition> definitions, List<IFileInfo> categories)
    {
        // A null category list yields null; otherwise there is one result per category, in
        // category order.
        return categories?.ConvertAll(
            (category) =>
        {
            // Takes the first definition whose site user id matches the category's, compared as
            // long; with no match, the default value reaches From.
            var categoryEqual = definitions.FirstOrDefault(
                (definition) => (long) definition.GetSiteUserId() == (long) category.GetSiteUserId());
            return Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property.From(categoryEqual, category);
        });
    }
}

