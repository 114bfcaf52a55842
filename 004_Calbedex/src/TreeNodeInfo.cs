/*
 * Stores one tree node's state: its parent, title, optional selected entity, open flag, child list
 * and extra list. Each field has a matching getter and setter and no checks, so fields never set
 * keep their defaults, such as null for the title and lists.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the data of a node in a tree.
/// </summary>
public sealed class TreeNodeInfo
{
    private EntityId _parent;
    private string _title;
    private EntityId? _selected;
    private bool _open;
    private List<EntityId> _children;
    private List<EntityId> _extras;

    public EntityId GetParent() => _parent;

    public void SetParent(EntityId parent)
    {
        _parent = parent;
    }

    public string GetTitle() => _title;

    public void SetTitle(string title)
    {
        _title = title;
    }

    public EntityId? GetSelected() => _selected;

    public void SetSelected(EntityId? selected)
    {
        _selected = selected;
    }

    public bool IsOpen() => _open;

    public void SetOpen(bool open)
    {
        _open = open;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes the caller makes to it change this
    /// node's children.
    /// </summary>
    public List<EntityId> GetChildren() => _children;

    public void SetChildren(List<EntityId> children)
    {
        _children = children;
    }

    public List<EntityId> GetExtras() => _extras;

    public void SetExtras(List<EntityId> extras)
    {
        _extras = extras;
    }
}
