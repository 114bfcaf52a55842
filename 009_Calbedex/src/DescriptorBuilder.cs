using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// A property definition filled from a platform metadata column (ElementMapping.ToDescriptor), one
/// setter per column field. A column has no edit lock, so it reads as editable.
/// </summary>
internal sealed class DescriptorBuilder : PropertyDefinition
{
    private Identifier2 _id;
    private string _name;
    private List<KeyValueStringString> _listOptions;
    private PropertyDataType _kind;
    private List<ModelType> _modelTypes;
    private int? _width;

    public void SetId(Identifier2 id) => _id = id;

    public void SetName(string name) => _name = name;

    public void SetListOptions(List<KeyValueStringString> options) => _listOptions = options;

    public void SetKind(PropertyDataType kind) => _kind = kind;

    public void SetModelTypes(List<ModelType> modelTypes) => _modelTypes = modelTypes;

    public void SetColumnWidth(int? width) => _width = width;

    public override Identifier2 GetSiteUserId() => _id;

    public override string GetName() => _name;

    public override PropertyDataType ReadValueKind() => _kind;

    public override List<KeyValueStringString> ReadDropdownPairs() => _listOptions;

    public override List<ModelType> ReadItems() => _modelTypes;

    public override bool ReadFlag() => true;

    public override int? GetColumnWidth() => _width;
}
