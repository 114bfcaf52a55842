/*
 * Mutable item record that implements IItemDetails. Each accessor reads or writes one private
 * field with no checks. The modified time and the deleted flag are reached through Get/Set method
 * pairs, not properties, so code that uses these two values must call the methods.
 */
using System;
using System.Collections.Generic;

#nullable enable

internal sealed class ItemRecord2 : IItemDetails
{
  private EntityId _id;
  private string? _name;
  private string? _number;
  private bool _isVisible;
  private bool _isShared;
  private bool _isReadOnly;
  /// <summary>
  /// The parent and source ids are plain nullable longs, not EntityId like Id. Null means the id is
  /// absent.
  /// </summary>
  private long? _parentId;
  private DateTime? _modifiedOn;
  /// <summary>
  /// The setter stores the list reference as given, so the record and its caller share one list.
  /// The list may be null.
  /// </summary>
  private List<ModuleKind>? _children;
  private bool _isDeleted;
  private long? _sourceId;
  private bool _isHidden;

  public EntityId Id
  {
    get => _id;
    set => _id = value;
  }

  public string? Name
  {
    get => _name;
    set => _name = value;
  }

  public string? Number
  {
    get => _number;
    set => _number = value;
  }

  public bool IsVisible
  {
    get => _isVisible;
    set => _isVisible = value;
  }

  public bool IsShared
  {
    get => _isShared;
    set => _isShared = value;
  }

  public bool IsReadOnly
  {
    get => _isReadOnly;
    set => _isReadOnly = value;
  }

  public long? ParentId
  {
    get => _parentId;
    set => _parentId = value;
  }

  public DateTime? GetModifiedOn() => _modifiedOn;

  public void SetModifiedOn(DateTime? modifiedOn) => _modifiedOn = modifiedOn;

  public List<ModuleKind>? Children
  {
    get => _children;
    set => _children = value;
  }

  public bool GetIsDeleted() => _isDeleted;

  public void SetIsDeleted(bool isDeleted) => _isDeleted = isDeleted;

  public long? SourceId
  {
    get => _sourceId;
    set => _sourceId = value;
  }

  public bool IsHidden
  {
    get => _isHidden;
    set => _isHidden = value;
  }
}
