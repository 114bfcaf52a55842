/*
 * Maps a column definition to a property descriptor, copying its fields and adding the model types
 * chosen by two flags.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal static class ElementMapping
{
    internal static PropertyDefinition ToDescriptor(this ColumnDefinition e, bool isIgnoreView, bool isIgnoreIFC)
    {
        // A null column maps to null instead of throwing.
        if (e == null)
        {
            return null;
        }
        var ret = new List<ModelType>();
        // Both flags true give Drawing, View, Model, IFC in that order; both false give an empty
        // list.
        if (isIgnoreView)
        {
            ret.Add(ModelType.Drawing);
            ret.Add(ModelType.View);
        }
        if (isIgnoreIFC)
        {
            ret.Add(ModelType.Model);
            ret.Add(ModelType.IFC);
        }
        var descriptor = new DescriptorBuilder();
        descriptor.SetId(e.Id);
        descriptor.SetName(e.Name);
        // A null option list stays null through the conditional access.
        descriptor.SetListOptions(e.ListOptions?.ConvertAll<KeyValueStringString>(KeyValuePairConverter.ToKeyValueStringModel));
        descriptor.SetKind(FieldKindExtensions.ToFieldKind(e.MetadataType));
        descriptor.SetModelTypes(ret);
        descriptor.SetColumnWidth(e.ColumnWidth);
        return descriptor;
    }
}
