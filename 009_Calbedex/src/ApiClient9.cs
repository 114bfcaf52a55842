using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal partial class ApiClient9 : IDataClient
{
    private string _baseUrl;
    private HttpClient _httpClient;
    private bool _readResponseAsString;
    private static Lazy<JsonSerializerSettings> _settings = new Lazy<JsonSerializerSettings>(CreateSerializerSettings, true);

    public ApiClient9(string baseUrl, HttpClient httpClient)
    {
        SetBaseUrl(baseUrl);
        _httpClient = httpClient;
    }

    private static JsonSerializerSettings CreateSerializerSettings()
    {
        return new JsonSerializerSettings();
    }

    public string GetBaseUrl()
    {
        return _baseUrl;
    }

    public void SetBaseUrl(string value)
    {
        _baseUrl = value;
        if (!string.IsNullOrEmpty(_baseUrl))
        {
            if (!_baseUrl.EndsWith(StringTable.kjf(1874119644)))
            {
                _baseUrl += StringTable.kjf(1874119644);
            }
        }
    }

    protected JsonSerializerSettings GetSerializerSettings()
    {
        return _settings.Value;
    }

    public virtual ICollection<SiteRef> GetRecords(string filter, int? skip = null, int? take = null)
    {
        return Task.Run(async () => await GetRecordsAsync(filter, skip, take, CancellationToken.None)).GetAwaiter().GetResult();
    }

    public virtual ICollection<SiteRef> UpdateRecords(string filter, IEnumerable<SiteRef> items, bool? force = null)
    {
        return Task.Run(async () => await UpdateRecordsAsync(filter, items, force, CancellationToken.None)).GetAwaiter().GetResult();
    }

    public virtual Item GetRecord(string id)
    {
        return Task.Run(async () => await GetRecordAsync(id, CancellationToken.None)).GetAwaiter().GetResult();
    }

    public bool GetExpectString()
    {
        return _readResponseAsString;
    }

    public void SetExpectString(bool value)
    {
        _readResponseAsString = value;
    }

    protected virtual async Task<ApiResponse<T>> ReadResponseAsync<T>(HttpResponseMessage response, IReadOnlyDictionary<string, IEnumerable<string>> headers, CancellationToken cancellationToken)
    {
        if (response == null || response.Content == null)
        {
            return new ApiResponse<T>(default(T), string.Empty);
        }

        if (GetExpectString())
        {
            string responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                T typedBody = JsonConvert.DeserializeObject<T>(responseText, GetSerializerSettings());
                return new ApiResponse<T>(typedBody, responseText);
            }
            catch (JsonException exception)
            {
                throw new ApiException3(string.Concat(StringTable.kjf(1874171508), typeof(T).FullName, StringTable.kjf(1874128287)), (int)response.StatusCode, responseText, headers, exception);
            }
        }

        try
        {
            using (Stream responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
            using (StreamReader streamReader = new StreamReader(responseStream))
            using (JsonTextReader jsonTextReader = new JsonTextReader(streamReader))
            {
                T typedBody = JsonSerializer.Create(GetSerializerSettings()).Deserialize<T>(jsonTextReader);
                return new ApiResponse<T>(typedBody, string.Empty);
            }
        }
        catch (JsonException exception)
        {
            throw new ApiException3(string.Concat(StringTable.kjf(1874171451), typeof(T).FullName, StringTable.kjf(1874128287)), (int)response.StatusCode, string.Empty, headers, exception);
        }
    }

    private string ConvertToString(object value, CultureInfo cultureInfo)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (value is Enum)
        {
            string name = Enum.GetName(value.GetType(), value);
            if (name != null)
            {
                FieldInfo field = value.GetType().GetTypeInfo().GetDeclaredField(name);
                if (field != null)
                {
                    EnumMemberAttribute attribute = field.GetCustomAttribute(typeof(EnumMemberAttribute)) as EnumMemberAttribute;
                    if (attribute != null)
                    {
                        return attribute.Value != null ? attribute.Value : name;
                    }
                }

                string converted = Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), cultureInfo));
                return converted == null ? string.Empty : converted;
            }
        }
        else if (value is bool)
        {
            return Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
        }
        else if (value is byte[])
        {
            return Convert.ToBase64String((byte[])value);
        }
        else if (value is string[])
        {
            return string.Join(StringTable.kjf(1874082313), (string[])value);
        }
        else if (value.GetType().IsArray)
        {
            Array array = (Array)value;
            string[] valueTextArray = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                valueTextArray[i] = ConvertToString(array.GetValue(i), cultureInfo);
            }
            return string.Join(StringTable.kjf(1874082313), valueTextArray);
        }

        string result = Convert.ToString(value, cultureInfo);
        return result == null ? string.Empty : result;
    }

    protected struct ApiResponse<T>
    {
        private readonly T _result;
        private readonly string _rawBody;

        public ApiResponse(T result, string rawBody)
        {
            _result = result;
            _rawBody = rawBody;
        }

        public T GetResult2()
        {
            return _result;
        }

        public string GetRawBody()
        {
            return _rawBody;
        }
    }
}
