/*
 * Wraps a set of remote calls built on the XML request machinery of XmlApiClientBase, each offered
 * once as a blocking method and once as a Task-returning twin. Every call starts from
 * CreateRequest, which makes a builder stamped with the protocol version and the stored
 * RequestInfo. The method then chains its own attributes or objects onto that builder and hands it
 * to ExecuteRequest or ExecuteAsync. Calls that return data pass the resulting XElement to
 * Serializer.ReadMember with the same two lookup keys every time, and cast the object it returns
 * to the declared type. The only state shared between calls is requestInfo and version.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

/// <summary>
/// Synchronous and asynchronous members come in matched pairs that use identical method and
/// parameter keys. When adding or changing a call, keep both halves in step so they reach the same
/// remote method with the same arguments.
/// </summary>
public class FmRpcClient : XmlApiClientBase
{
    // ========================================================================
    // Protected Member Variables
    // ========================================================================
    protected RequestInfo requestInfo;
    /// <summary>
    /// Passed into every builder made by CreateRequest. Nothing in this class reassigns it, so
    /// every request carries 1 unless a subclass changes it before calling.
    /// </summary>
    protected int version = 1;

    // ========================================================================
    // Constructors/Destructors
    // ========================================================================

    public FmRpcClient(RequestInfo info, String end_point)
        : base(end_point, false)
    {
        // Stored once here and added by CreateRequest to every request this client sends
        // afterwards.
        requestInfo = info;
    }

    /// <summary>
    /// Returns a fresh builder on each call, so arguments added by one method never carry over into
    /// another request.
    /// </summary>
    protected XmlApiClientBase.RequestBuilder CreateRequest(string method)
    {
        XmlApiClientBase.RequestBuilder result = new XmlApiClientBase.RequestBuilder(method, version);
        // requestInfo is always attached first, ahead of whatever call-specific attributes or
        // objects the public methods chain on after it.
        result.AddObject<RequestInfo>(StringTable.kjf(1874100678), requestInfo);
        return result;
    }

    // ========================================================================
    // Public Member Functions (Others)
    // ========================================================================

    public bool UploadFmData(FmUploadData fmThings)
    {
        // The upload payload travels as one serialized object rather than as an attribute. The
        // reply is read as a bool through the same two member keys every reading method here uses.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874101308)).AddObject<FmUploadData>(StringTable.kjf(1874101289), fmThings));
        // If ReadMember yields null, the unboxing cast to bool throws NullReferenceException
        // rather than returning false. The same holds for every bool reader in this class.
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public void SendInt(int value)
    {
        // The response is executed but never read, so the method's only outcome is whatever
        // ExecuteRequest itself does.
        ExecuteRequest(CreateRequest(StringTable.kjf(1874101208)).AddAttribute<int>(StringTable.kjf(1874101246), value));
    }

    public string GetStringById(long building_id)
    {
        // building_id goes out as a typed long attribute. Its key differs from the one
        // GetRoomMappings uses for its building id, so the two calls do not share a parameter key.
        XElement result = ExecuteRequest(CreateRequest(StringTable.kjf(1874101223)).AddAttribute<long>(StringTable.kjf(1874101124), building_id));
        // For reference results such as string, a null from ReadMember passes through the cast
        // unchanged and reaches the caller as null.
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    public string GetMetaDataSummary(FmMetaData bootstrap)
    {
        // Unlike GetStringById, the argument here is sent as a serialized object under its own
        // key, not as an attribute.
        XElement result = ExecuteRequest(CreateRequest(StringTable.kjf(1874101170)).AddObject<FmMetaData>(StringTable.kjf(1874101081), bootstrap));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    public List<FmBuildingInfo> GetBuildingInfos()
    {
        // Parameterless calls send nothing beyond the version and requestInfo that CreateRequest
        // adds.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874101103)));
        // The cast succeeds only if ReadMember returns a List<FmBuildingInfo> or null. Any other
        // runtime type throws InvalidCastException.
        return (List<FmBuildingInfo>)Serializer.ReadMember(typeof(List<FmBuildingInfo>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public List<ProductItem> GetProductItems(string name)
    {
        // GetProductItems and GetProductItem send their string under the same attribute key. They
        // differ only in the method key and in reading a list versus a single ProductItem.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874101066)).AddAttribute(StringTable.kjf(1874117755), name));
        return (List<ProductItem>)Serializer.ReadMember(typeof(List<ProductItem>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public List<String> GetStringList()
    {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874101014)));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public bool CheckStatus()
    {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100992)));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public string GetServerName()
    {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874101025)));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public ProductItem GetProductItem(string id)
    {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100943)).AddAttribute(StringTable.kjf(1874117755), id));
        return (ProductItem)Serializer.ReadMember(typeof(ProductItem), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public List<RevitFmRoomMapping> GetRoomMappings(long building_id)
    {
        // For example, building_id 42 is sent as a long attribute next to requestInfo, and the
        // reply is read back as a list of room mappings. A null reply comes back as a null list,
        // not an empty one.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100970)).AddAttribute<long>(StringTable.kjf(1874100878), building_id));
        return (List<RevitFmRoomMapping>)Serializer.ReadMember(typeof(List<RevitFmRoomMapping>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public List<RPC_SystemAttribute> GetSystemAttributes() {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100918)));
        return (List<RPC_SystemAttribute>)Serializer.ReadMember(typeof(List<RPC_SystemAttribute>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public string GetSessionKey() {
        XElement result = ExecuteRequest(CreateRequest(StringTable.kjf(1874100830)));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    public bool HasProduct(string systemName) {
        // systemName is sent under a different attribute key from the one SendString uses, even
        // though both methods take the same kind of value.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100811)).AddAttribute(StringTable.kjf(1874100854), systemName));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public void SendString(string systemName) {
        // As with SendInt, the response is not inspected, so nothing from the reply reaches the
        // caller.
        ExecuteRequest(CreateRequest(StringTable.kjf(1874100840)).AddAttribute(StringTable.kjf(1874100755), systemName));
    }

    public RollbackResponseEnum Rollback(List<long> buildingIds) {
        // The id list is sent as one serialized object. The reply is unboxed to
        // RollbackResponseEnum, so a null result throws NullReferenceException just as the bool
        // readers do.
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100741)).AddObject<List<long>>(StringTable.kjf(1874100784), buildingIds));
        return (RollbackResponseEnum)Serializer.ReadMember(typeof(RollbackResponseEnum), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    public bool IsReady() {
        XElement value = ExecuteRequest(CreateRequest(StringTable.kjf(1874100697)));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    /// <summary>
    /// Uses the same keys as UploadFmData but awaits ExecuteAsync instead of calling
    /// ExecuteRequest. Deserialization and the bool cast run only after the await completes.
    /// </summary>
    async public Task<bool> UploadFmDataAsync(FmUploadData fmThings)
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101308)).AddObject<FmUploadData>(StringTable.kjf(1874101289), fmThings));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task SendIntAsync(int value)
    {
        // Because this is an async method, any exception from ExecuteAsync faults the returned
        // Task instead of throwing at the call site. The response is still discarded.
        await ExecuteAsync(CreateRequest(StringTable.kjf(1874101208)).AddAttribute<int>(StringTable.kjf(1874101246), value));
    }

    async public Task<string> GetStringByIdAsync(long building_id)
    {
        XElement result = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101223)).AddAttribute<long>(StringTable.kjf(1874101124), building_id));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    async public Task<string> GetMetaDataSummaryAsync(FmMetaData bootstrap)
    {
        XElement result = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101170)).AddObject<FmMetaData>(StringTable.kjf(1874101081), bootstrap));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    /// <summary>
    /// The cast runs after the await, so a type mismatch or a failing ReadMember faults the
    /// returned Task rather than throwing synchronously.
    /// </summary>
    async public Task<List<FmBuildingInfo>> GetBuildingInfosAsync()
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101103)));
        return (List<FmBuildingInfo>)Serializer.ReadMember(typeof(List<FmBuildingInfo>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<List<ProductItem>> GetProductItemsAsync(string name)
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101066)).AddAttribute(StringTable.kjf(1874117755), name));
        return (List<ProductItem>)Serializer.ReadMember(typeof(List<ProductItem>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<List<string>> GetStringListAsync()
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101014)));
        return (List<string>)Serializer.ReadMember(typeof(List<string>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<bool> CheckStatusAsync()
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100992)));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<string> GetServerNameAsync()
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874101025)));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<ProductItem> GetProductItemAsync(string id)
    {
        // Shares its method key and id attribute key with GetProductItem, so the single-item reply
        // is read the same way in both versions.
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100943)).AddAttribute(StringTable.kjf(1874117755), id));
        return (ProductItem)Serializer.ReadMember(typeof(ProductItem), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<List<RevitFmRoomMapping>> GetRoomMappingsAsync(long building_id)
    {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100970)).AddAttribute<long>(StringTable.kjf(1874100878), building_id));
        return (List<RevitFmRoomMapping>)Serializer.ReadMember(typeof(List<RevitFmRoomMapping>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<List<RPC_SystemAttribute>> GetSystemAttributesAsync() {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100918)));
        return (List<RPC_SystemAttribute>)Serializer.ReadMember(typeof(List<RPC_SystemAttribute>), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task<string> GetSessionKeyAsync() {
        XElement result = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100830)));
        return (string)Serializer.ReadMember(typeof(string), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), result, StringTable.kjf(1874118537), null);
    }

    async public Task<bool> HasProductAsync(string systemName) {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100811)).AddAttribute(StringTable.kjf(1874100854), systemName));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    async public Task SendStringAsync(string systemName) {
        await ExecuteAsync(CreateRequest(StringTable.kjf(1874100840)).AddAttribute(StringTable.kjf(1874100755), systemName));
    }

    /// <summary>
    /// Uses the same method and list keys as Rollback. If either key changes, update both methods
    /// together.
    /// </summary>
    async public Task<RollbackResponseEnum> RollbackAsync(List<long> buildingIds) {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100741)).AddObject<List<long>>(StringTable.kjf(1874100784), buildingIds));
        return (RollbackResponseEnum)Serializer.ReadMember(typeof(RollbackResponseEnum), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }

    /// <summary>
    /// IsReady and IsReadyAsync share one method key. Like every async bool reader here, this one
    /// faults its Task when ReadMember returns null.
    /// </summary>
    async public Task<bool> IsReadyAsync() {
        XElement value = await ExecuteAsync(CreateRequest(StringTable.kjf(1874100697)));
        return (bool)Serializer.ReadMember(typeof(bool), StringTable.kjf(1874118549), XmlDataSerializer.NullValue(), value, StringTable.kjf(1874118537), null);
    }
}
