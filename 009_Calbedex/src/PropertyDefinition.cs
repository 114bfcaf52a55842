using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// A property (metadata column) of the project's models, as the host services list them: its id,
/// name, value kind, list choices, the model types it applies to, whether it can be edited, and
/// its place among the columns. A column read from the platform is a <see cref="DescriptorBuilder"/>;
/// a stored value (<see cref="BoxPropertyValue"/>) answers for its own property.
/// </summary>
public abstract class PropertyDefinition : IHasSiteUserId
{
    public abstract Identifier2 GetSiteUserId();

    public abstract string GetName();

    public abstract PropertyDataType ReadValueKind();

    public abstract List<KeyValueStringString> ReadDropdownPairs();

    public abstract List<ModelType> ReadItems();

    public abstract bool ReadFlag();

    /// <summary>The column's place (width), or null when the property has none.</summary>
    public abstract int? GetColumnWidth();

    public Identifier2 GetId()
    {
        return GetSiteUserId();
    }
}
