/*
 * Paired getters and setters for one view's owner, label, caption, its active, locked, hidden and
 * read-only flags, its start and end offsets, and a list of feature tags.
 */
using System.Collections.Generic;

public interface IViewSettings
{
    EntityId GetOwner();

    void SetOwner(EntityId value);

    string GetLabel();

    void SetLabel(string value);

    string GetCaption();

    void SetCaption(string value);

    bool IsActive();

    void SetActive(bool value);

    bool IsLocked();

    void SetLocked(bool value);

    bool IsHidden();

    void SetHidden(bool value);

    /// <summary>
    /// Start and end offsets are nullable longs, so callers must handle a null value.
    /// </summary>
    long? GetStartOffset();

    void SetStartOffset(long? value);

    List<PluginFeature> GetTags();

    void SetTags(List<PluginFeature> value);

    long? GetEndOffset();

    void SetEndOffset(long? value);

    bool IsReadOnly();

    void SetReadOnly(bool value);
}
