using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class StringPair2
{
    public string First;
    public string Second;
}
[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IListClient
{
    ICollection<SiteRight> GetItems(string id, int? offset, int? limit);
    Task<ICollection<SiteRight>> GetItemsAsync(string id, int? offset, int? limit, CancellationToken cancellationToken);
    ICollection<SiteRight> UpdateItems(string id, IEnumerable<SiteRight> items, bool? replace);
    Task<ICollection<SiteRight>> UpdateItemsAsync(string id, IEnumerable<SiteRight> items, bool? replace, CancellationToken cancellationToken);
    ICollection<SiteRight> GetItemsByIds(string id, IEnumerable<string> ids);
    Task<ICollection<SiteRight>> GetItemsByIdsAsync(string id, IEnumerable<string> ids, CancellationToken cancellationToken);
    Item GetItem(string id);
    Task<Item> GetItemAsync(string id, CancellationToken cancellationToken);
}
internal interface IPagedCollection<T>: IRecordSource
{
    IDeferredProvider<T> GetEnumerator();
}
internal enum AuthenticationScheme
{
    NordeBexAuth = 1,
    ServiceToken
}
public enum PropertyDataType
{
    Unknown,
    Text,
    Date,
    List,
    Folder
}
internal sealed class FilterCriteria
{
    public string Label;
    public global::System.Collections.Generic.List<string> Options;
    public double? MinValue;
    public double? MaxValue;
    public double? MinOffset;
    public double? MaxOffset;
}
public interface IRevitExporter
{
    double GetTolerance();
    string GetTargetName();
    global::System.Collections.Generic.Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    NameValuePair CreateParameter(string name, double value);
    void ExportRoom(global::Autodesk.Revit.DB.Architecture.Room room, string name, global::System.Collections.Generic.List<NameValuePair> parameters, global::System.Collections.Generic.List<ParameterDescriptor> descriptors, global::System.Collections.Generic.List<ItemHolder> items, double elevation, double height, double scale);
    void ExportRoom(string name, global::System.Collections.Generic.List<NameValuePair> parameters, global::System.Collections.Generic.List<ParameterDescriptor> descriptors, global::System.Collections.Generic.List<global::System.Collections.Generic.List<Vector2>> outlines, double elevation);
    void ExportSheet(string name, global::System.Collections.Generic.List<ParameterDescriptor> descriptors, global::System.Collections.Generic.List<global::System.Collections.Generic.List<Vector2>> outlines, double elevation);
    void ExportSheet(string name, string id, long number, double elevation, global::System.Collections.Generic.List<ParameterDescriptor> descriptors, global::System.Collections.Generic.List<ItemHolder> items);
    OutputMode GetPrimaryGeometry();
    OutputMode GetSecondaryGeometry();
    void RenameTarget(string name);
}
[global::System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IResourceClient
{
    ClientErrorReport UpdateResource(ClientErrorReport report);
    Task<ClientErrorReport> UpdateResourceAsync(ClientErrorReport report, global::System.Threading.CancellationToken cancellationToken);
}
[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemResourceClient
{
    ICollection<Item> GetItems(bool? includeAll);
    Task<ICollection<Item>> GetItemsAsync(bool? includeAll, CancellationToken cancellationToken);
    Item CreateItem(Item item);
    Task<Item> CreateItemAsync(Item item, CancellationToken cancellationToken);
    Item GetItem(string id);
    Task<Item> GetItemAsync(string id, CancellationToken cancellationToken);
    Item UpdateItem(string id, Item item);
    Task<Item> UpdateItemAsync(string id, Item item, CancellationToken cancellationToken);
    void DeleteItem(string id);
    Task DeleteItemAsync(string id, CancellationToken cancellationToken);
    Item GetNewItem();
    Task<Item> GetNewItemAsync(CancellationToken cancellationToken);
}
internal sealed class ElementDescriptor
{
    public string Label;
    public List<GeometryTypeBase> Children;
    public bool IsVisible;
    public bool IsLocked;
    public GeometryTypeBase Parent;
    public string Key;
}
internal sealed class UploadedFileInfo : OperationResult
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}
public interface IXmlAttachmentReader
{
    byte[] ReadBinaryAttachment(global::System.Xml.Linq.XElement element, string name);
    System.IO.Stream OpenAttachmentStream(global::System.Xml.Linq.XElement element, string name);
}
public sealed class PluginSettings2
{
    public string Primary;
    public string Secondary;
    public bool FlagA;
    public bool FlagB;
    public bool FlagC;
    public string Tertiary;
    public string Quaternary;
}
internal sealed class FolderNode
{
    public long ID;
    public long? ParentID;
    public string Name;
    public bool CanWrite;
    public List<long> RequiredDrawingMetadata;
    public List<long> RequiredModelMetadata;
}
internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}
internal interface IStateHolder
{
	bool IsReady();
	object GetState();
	void ResetState();
}
