using System.Collections.Generic;

/// <summary>
/// Get/Set pairs over one view's settings; offsets and tags can be changed independently.
/// </summary>
public interface IViewSettings
{
    EntityId GetOwner();

    void SetOwner(EntityId p0);

    string GetLabel();

    void SetLabel(string p0);

    string GetCaption();

    void SetCaption(string p0);

    bool IsActive();

    void SetActive(bool p0);

    bool IsLocked();

    void SetLocked(bool p0);

    bool IsHidden();

    void SetHidden(bool p0);

    /// <summary>
    /// Null start or end offset means the value is not set.
    /// </summary>
    long? GetStartOffset();

    void SetStartOffset(long? p0);

    List<PluginFeature> GetTags();

    void SetTags(List<PluginFeature> p0);

    long? GetEndOffset();

    void SetEndOffset(long? p0);

    bool IsReadOnly();

    void SetReadOnly(bool p0);
}
