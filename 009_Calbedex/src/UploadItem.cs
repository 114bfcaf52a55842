#nullable disable
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An upload task together with the state of its item.
/// </summary>
public sealed class UploadItem : UploadPayload
{
  /// <summary>Store the key.</summary>
  private Identifier2? key;

  /// <summary>Store item ID.</summary>
  private string itemId;

  /// <summary>Store the actions.</summary>
  private List<PluginFeature> actions;

  /// <summary>Store whether favorite.</summary>
  private bool isFavorite;

  /// <summary>Store the photo URL.</summary>
  private string photoUrl;

  /// <summary>Store whether blocked.</summary>
  private bool isBlocked;

  /// <summary>Store whether locked.</summary>
  private bool isLocked;

  /// <summary>Store the category.</summary>
  private string category;

  /// <summary>Store whether pending.</summary>
  private bool isPending;

  /// <summary>Constructs the item from an upload payload.</summary>
  public UploadItem(UploadPayload payload)
  {
    this.FileSize = payload.FileSize;
    this.FileName = payload.FileName;
    this.Parts = payload.Parts;
    this.Timestamp = payload.Timestamp;
    this.Checksum = payload.Checksum;
    // New uploads start with only the Upload action.
    this.Actions = new List<PluginFeature>() { PluginFeature.Upload };
  }

  /// <summary>Constructs the item from an issue record.</summary>
  public UploadItem(IIssueRecord record)
  {
    this.FileName = record.GetTitle();
    // Timestamp and FileSize fall back to 0 when the record has no assignee or parent id.
    this.Timestamp = record.GetAssigneeId().GetValueOrDefault();
    this.FileSize = record.GetParentId().GetValueOrDefault();
  }

  /// <summary>Get the key.</summary>
  public Identifier2? Key
  {
    get => this.key;
    set => this.key = value;
  }

  /// <summary>Get the item ID.</summary>
  public string ItemId
  {
    get => this.itemId;
    set => this.itemId = value;
  }

  /// <summary>Get the actions.</summary>
  public List<PluginFeature> Actions
  {
    get => this.actions;
    set => this.actions = value;
  }

  /// <summary>Get whether the item is favorite.</summary>
  public bool IsFavorite() => this.isFavorite;

  /// <summary>Set whether the item is favorite.</summary>
  public void SetIsFavorite(bool value) => this.isFavorite = value;

  /// <summary>Get the photo URL.</summary>
  public string GetPhotoUrl() => this.photoUrl;

  /// <summary>Set the photo URL.</summary>
  public void SetPhotoUrl(string value) => this.photoUrl = value;

  /// <summary>Get whether the item is blocked.</summary>
  public bool IsBlocked() => this.isBlocked;

  /// <summary>Set whether the item is blocked.</summary>
  public void SetBlocked(bool value) => this.isBlocked = value;

  /// <summary>Get whether the item is locked.</summary>
  public bool IsLocked() => this.isLocked;

  /// <summary>Set whether the item is locked.</summary>
  public void SetLocked(bool value) => this.isLocked = value;

  /// <summary>Get the category.</summary>
  public string GetCategory() => this.category;

  /// <summary>Set the category.</summary>
  public void SetCategory(string value) => this.category = value;

  /// <summary>Get whether the item is pending.</summary>
  public bool IsPending() => this.isPending;

  /// <summary>Set whether the item is pending.</summary>
  public void SetPending(bool value) => this.isPending = value;

  /// <summary>Return field as string.</summary>
  public override string ToString() => string.Format(StringTable.GetString(1874106075), this.FileSize, this.Key, this.ItemId, this.FileName, this.GetCategory());

  /// <summary>Update from an issue record.</summary>
  public void UpdateFromSource(IIssueRecord record)
  {
    this.Key = new Identifier2?(record.GetIssueId());
    this.ItemId = string.Empty;
    this.SetPhotoUrl(record.GetTitle());
    this.SetBlocked(record.IsLocked());
    this.SetIsFavorite(record.IsClosed());
    // Merges the record's types into existing actions without adding ones already present, keeping
    // existing order first; with no actions yet the record's list is used directly.
    this.Actions = this.Actions != null ? this.Actions.Concat<PluginFeature>(record.GetTypes().Except<PluginFeature>(this.Actions)).ToList<PluginFeature>() : record.GetTypes();
    // Existing Parts are kept; only a null list defaults to Tasks, which makes CanUpload true.
    List<ApplicationCode> codeList = this.Parts;
    if (codeList == null)
    {
      codeList = new List<ApplicationCode>();
      codeList.Add(ApplicationCode.Tasks);
    }
    this.Parts = codeList;
    this.SetPending(record.IsArchived());
    this.SetLocked(record.IsPinned());
  }

  /// <summary>Update from a product item.</summary>
  public void UpdateFromProductItem(Calbedex.Plugins.Core.RPC.ProductItem item)
  {
    // An empty Key marks the item as coming from a product item rather than an issue record.
    this.Key = new Identifier2?();
    this.ItemId = item.ItemId;
    this.SetPhotoUrl(item.PhotoUrl);
    this.SetBlocked(item.Blocked);
    this.SetIsFavorite(item.IsFavorite);
    // Unlike UpdateFromSource, actions are replaced, not merged.
    this.Actions = new List<PluginFeature>() { PluginFeature.Upload };
    // Only a null Parts defaults to Catalog, which makes HasFreeAccess true.
    List<ApplicationCode> codeList = this.Parts;
    if (codeList == null)
    {
      codeList = new List<ApplicationCode>();
      codeList.Add(ApplicationCode.Catalog);
    }
    this.Parts = codeList;
    this.SetPending(false);
  }

  /// <summary>Check whether the item can be uploaded.</summary>
  public bool CanUpload() => this.Parts.Contains(ApplicationCode.Transfer) || this.Parts.Contains(ApplicationCode.Tasks);

  /// <summary>Check whether the item has free access.</summary>
  public bool HasFreeAccess() => this.Parts.Contains(ApplicationCode.Catalog);

  /// <summary>Check whether the item belongs to the Box application, whose files carry a Box name.</summary>
  public bool SupportsAreaLinks() => this.Parts.Contains(ApplicationCode.Box);

  /// <summary>Replace the actions and set whether blocked.</summary>
  public void ReplaceActions(List<PluginFeature> newActions, bool blocked)
  {
    this.Actions = newActions;
    this.SetBlocked(blocked);
  }
}
