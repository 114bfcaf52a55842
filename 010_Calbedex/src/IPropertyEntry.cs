using System;
using System.Collections.Generic;

/// <summary>
/// Parent id and sort order are long?, so null differs from zero.
/// </summary>
public interface IPropertyEntry
{
    Identifier2 GetId();

    void SetId(Identifier2 id);

    string GetName();

    void SetName(string name);

    string GetDescription();

    void SetDescription(string description);

    bool IsVisible();

    void SetVisible(bool isVisible);

    bool IsReadOnly();

    void SetReadOnly(bool isReadOnly);

    bool IsRequired();

    void SetRequired(bool isRequired);

    long? GetParentId();

    void SetParentId(long? parentId);

    List<PluginFeature> GetFeatures();

    void SetFeatures(List<PluginFeature> features);

    long? GetSortOrder();

    void SetSortOrder(long? sortOrder);

    bool IsLocked();

    void SetLocked(bool isLocked);
}
