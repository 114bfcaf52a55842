#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..."
#pragma warning restore 1591

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed partial class ApiClient5 : IItemsClient
{
    private string _baseUrl;
    private System.Net.Http.HttpClient _httpClient;
    private bool _readResponseAsString;

    public ApiClient5(string baseUrl, System.Net.Http.HttpClient httpClient)
    {
        SetBaseUrl(baseUrl);
        _httpClient = httpClient;
    }



    private static System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(new System.Func<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings), true);

    private static Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
    {
        return new Newtonsoft.Json.JsonSerializerSettings();
    }

    public string GetBaseUrl()
    {
        return _baseUrl;
    }

    public void SetBaseUrl(string baseUrl)
    {
        _baseUrl = baseUrl;
        if (!string.IsNullOrEmpty(_baseUrl))
            if (!_baseUrl.EndsWith(StringTable.kjf(1874119644)))
                _baseUrl += StringTable.kjf(1874119644);
    }

    protected Newtonsoft.Json.JsonSerializerSettings GetSerializerSettings()
    {
        return _settings.Value;
    }

    public System.Collections.Generic.ICollection<JsonDocument> GetItems(string filter, System.Nullable<int> offset = default, System.Nullable<int> limit = default)
    {
        return System.Threading.Tasks.Task.Run(async () => await GetItemsAsync(filter, offset, limit, System.Threading.CancellationToken.None)).GetAwaiter().GetResult();
    }

    public System.Collections.Generic.ICollection<JsonDocument> UpdateItems(string key, System.Collections.Generic.IEnumerable<JsonDocument> pages, System.Nullable<bool> overwrite = default)
    {
        return System.Threading.Tasks.Task.Run(async () => await UpdateItemsAsync(key, pages, overwrite, System.Threading.CancellationToken.None)).GetAwaiter().GetResult();
    }

    public Item GetItem(string key)
    {
        return System.Threading.Tasks.Task.Run(async () => await GetItemAsync(key, System.Threading.CancellationToken.None)).GetAwaiter().GetResult();
    }

    public bool GetReadAsString()
    {
        return _readResponseAsString;
    }

    public void SetReadAsString(bool readAsString)
    {
        _readResponseAsString = readAsString;
    }

    protected async System.Threading.Tasks.Task<ApiResult<T>> ReadObjectResponseAsync<T>(System.Net.Http.HttpResponseMessage response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Threading.CancellationToken cancellationToken)
    {
        if (response == null || response.Content == null)
            return new ApiResult<T>(default(T), string.Empty);

        if (GetReadAsString())
        {
            var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                var typedBody = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText, GetSerializerSettings());
                return new ApiResult<T>(typedBody, responseText);
            }
            catch (Newtonsoft.Json.JsonException exception)
            {
                var apiException = new ApiException3(StringTable.kjf(1874171508) + typeof(T).FullName + StringTable.kjf(1874128287), (int)response.StatusCode, responseText, headers, exception);
                throw apiException;
            }
        }
        else
            try
            {
                using (var responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var streamReader = new System.IO.StreamReader(responseStream))
                using (Newtonsoft.Json.JsonReader jsonTextReader = new Newtonsoft.Json.JsonTextReader(streamReader))
                {
                    var serializer = Newtonsoft.Json.JsonSerializer.Create(GetSerializerSettings());
                    var typedBody = serializer.Deserialize<T>(jsonTextReader);
                    return new ApiResult<T>(typedBody, string.Empty);
                }
            }
            catch (Newtonsoft.Json.JsonException exception)
            {
                var apiException = new ApiException3(StringTable.kjf(1874171451) + typeof(T).FullName + StringTable.kjf(1874128287), (int)response.StatusCode, string.Empty, headers, exception);
                throw apiException;
            }
    }

    private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
    {
        if (value == null)
        {
            return "";
        }

        if (value is System.Enum)
        {
            var name = System.Enum.GetName(value.GetType(), value);
            if (name != null)
            {
                var field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                if (field != null)
                {
                    var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(System.Runtime.Serialization.EnumMemberAttribute)) as System.Runtime.Serialization.EnumMemberAttribute;
                    if (attribute != null)
                        return (attribute.Value != null) ? attribute.Value : name;
                }

                var converted = System.Convert.ToString(System.Convert.ChangeType(value, System.Enum.GetUnderlyingType(value.GetType()), cultureInfo));
                return converted != null ? converted : "";
            }
        }
        else if (value is bool)
            return System.Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
        else if (value is byte[])
            return System.Convert.ToBase64String((byte[])value);
        else if (value is string[])
            return string.Join(StringTable.kjf(1874082313), (string[])value);
        else if (value.GetType().IsArray)
        {
            var array = (System.Array)value;
            var valueTextArray = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                valueTextArray[i] = ConvertToString(array.GetValue(i), cultureInfo);
            }

            return string.Join(StringTable.kjf(1874082313), valueTextArray);
        }

        var result = System.Convert.ToString(value, cultureInfo);
        return result != null ? result : "";
    }

    protected struct ApiResult<T>
    {
        private readonly T _value;
        private readonly string _rawContent;

        public ApiResult(T value, string rawContent)
        {
            _value = value;
            _rawContent = rawContent;
        }

        public T GetValue()
        {
            return _value;
        }

        public string GetRawContent()
        {
            return _rawContent;
        }
    }
}

internal sealed class ApiException2 : System.Exception
{
    private readonly int _statusCode;

    public ApiException2(string message, System.Nullable<int> statusCode = default) : base(message)
    {
        _statusCode = statusCode.GetValueOrDefault(-1);
    }

    public ApiException2(string message, System.Exception innerException, System.Nullable<int> statusCode = default) : base(message, innerException)
    {
        _statusCode = statusCode.GetValueOrDefault(-1);
    }

    public int GetStatusCode()
    {
        return _statusCode;
    }
}
