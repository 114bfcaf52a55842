/*
 * File tree node with getter and setter pairs for id, name, path, and the visible, locked,
 * selected and deleted flags. The parent and source ids are nullable longs, and the children are
 * exposed as a list of ModuleFeature values.
 */
using System.Collections.Generic;

public interface IFileNode
{
    EntityId GetId();
    void SetId(EntityId id);
    string GetName();
    void SetName(string name);
    string GetPath();
    void SetPath(string path);
    bool GetIsVisible();
    void SetIsVisible(bool isVisible);
    bool GetIsLocked();
    void SetIsLocked(bool isLocked);
    bool GetIsSelected();
    void SetIsSelected(bool isSelected);
    long? GetParentId();
    void SetParentId(long? parentId);
    List<ModuleFeature> GetChildren();
    void SetChildren(List<ModuleFeature> children);
    long? GetSourceId();
    void SetSourceId(long? sourceId);
    bool GetIsDeleted();
    void SetIsDeleted(bool isDeleted);
}
