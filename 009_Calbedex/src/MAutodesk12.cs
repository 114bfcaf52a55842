using System;
using System.Collections.Generic;



[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class ClientErrorReport
{
    [Newtonsoft.Json.JsonProperty("clientType", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ClientType
    {
        get { return this.clientType; }
        set { this.clientType = value; }
    }
    [Newtonsoft.Json.JsonProperty("clientVersion", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string ClientVersion
    {
        get { return this.clientVersion; }
        set { this.clientVersion = value; }
    }
    [Newtonsoft.Json.JsonProperty("failedRequestPath", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string FailedRequestPath
    {
        get { return this.failedRequestPath; }
        set { this.failedRequestPath = value; }
    }
    [Newtonsoft.Json.JsonProperty("failedRequestQueryString", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string FailedRequestQueryString
    {
        get { return this.failedRequestQueryString; }
        set { this.failedRequestQueryString = value; }
    }
    [Newtonsoft.Json.JsonProperty("reason", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Reason
    {
        get { return this.reason; }
        set { this.reason = value; }
    }
    [Newtonsoft.Json.JsonProperty("creationTimeUTC", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public DateTimeOffset CreationTimeUtc
    {
        get { return this.creationTimeUtc; }
        set { this.creationTimeUtc = value; }
    }
    public string ToJson()
    {
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        return Newtonsoft.Json.JsonConvert.SerializeObject(this, settings);
    }
    public static ClientErrorReport FromJson(string json)
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ClientErrorReport>(json, new Newtonsoft.Json.JsonSerializerSettings());
    }

    private string clientType;
    private string clientVersion;
    private string failedRequestPath;
    private string failedRequestQueryString;
    private string reason;
    private DateTimeOffset creationTimeUtc;
}

public sealed class MultipartUploader : XmlApiClientBase
{
    public void AddTextField(string fileName, string data)
    {
        this.ExecuteRequest(this.CreateRequest(StringTable.kjf(1874117596)).AddAttribute(StringTable.kjf(1874117568), fileName).AddAttribute(StringTable.kjf(1874117617), data));
    }
    public void AddFileField(byte[] file, string projectUid, string transactionUid, string fileName)
    {
        this.ExecuteRequest(this.CreateRequest(StringTable.kjf(1874117602)).AddObject(StringTable.kjf(1874117524), file).AddAttribute(StringTable.kjf(1874117617), projectUid).AddAttribute(StringTable.kjf(1874117568), transactionUid).AddAttribute(StringTable.kjf(1874117509), fileName));
    }
    public void AddFileRange(byte[] file, string projectUid, string transactionUid, long chunkNumber, long totalFileSize)
    {
        this.ExecuteRequest(this.CreateRequest(StringTable.kjf(1874117558)).AddObject(StringTable.kjf(1874117524), file).AddAttribute(StringTable.kjf(1874117617), projectUid).AddAttribute(StringTable.kjf(1874117568), transactionUid).AddAttribute<long>(StringTable.kjf(1874117541), chunkNumber).AddAttribute<long>(StringTable.kjf(1874117464), totalFileSize));
    }
    public void AddFileRangeNamed(byte[] file, string projectUid, string transactionUid, long chunkNumber, long totalFileSize, string fileName)
    {
        this.ExecuteRequest(this.CreateRequest(StringTable.kjf(1874117448)).AddObject(StringTable.kjf(1874117524), file).AddAttribute(StringTable.kjf(1874117617), projectUid).AddAttribute(StringTable.kjf(1874117568), transactionUid).AddAttribute<long>(StringTable.kjf(1874117541), chunkNumber).AddAttribute<long>(StringTable.kjf(1874117464), totalFileSize).AddAttribute(StringTable.kjf(1874117509), fileName));
    }
    protected int chunkSize = 1;
    public MultipartUploader(string endpoint)
        : base(endpoint, false)
    { }
    protected XmlApiClientBase.RequestBuilder CreateRequest(string action)
    {
        return new XmlApiClientBase.RequestBuilder(action, this.chunkSize);
    }
}
