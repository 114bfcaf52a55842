using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using AuthenticationScheme = CredentialType;
using ConfigurationException2 = AppException;




/// <summary>
/// Immutable pair with value equality. Two instances are equal when both components are equal by
/// the default comparers.
/// </summary>
internal sealed class ValueResult<T0, T1> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 _value;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 _result;

    [System.Diagnostics.DebuggerHidden]
    public ValueResult(T0 value, T1 result) {
        _value = value;
        _result = result;
    }

    public T0 value => _value;

    public T1 result => _result;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object? obj) {
        // Checking for the same reference first skips the comparer calls.
        if(ReferenceEquals(this, obj)) return true;

        return obj is ValueResult<T0, T1> tuple && EqualityComparer<T0>.Default.Equals(_value, tuple._value) &&
               EqualityComparer<T1>.Default.Equals(_result, tuple._result);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode() {
        int hashCode = 427138064;
        // Each step multiplies by the constant and adds the next component's hash. Unchecked
        // overflow simply wraps around. Null components hash by the default comparer.
        hashCode = hashCode * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(_value);
        hashCode = hashCode * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(_result);

        return hashCode;
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString() {
        var values = new object?[2];
        // Null components are passed to the format as null, not as text.
        values[0] = _value?.ToString();
        values[1] = _result?.ToString();

        return string.Format((IFormatProvider?)null, StringTable.kjf(1874162269), values);
    }
}



/// <summary>
/// Client settings are built by Create and checked by Validate. The setters do no checking of their
/// own.
/// </summary>
internal sealed class ClientOptions {
    private string _baseUrl;
    private Dictionary<AuthenticationScheme, string> _credentials;
    private TimeSpan _timeout;
    private int _batchSize;
    private int _retryCount;
    private Dictionary<string, string> _headers;
    private Action<string, Exception> _errorLogger;

    public string GetBaseUrl() => _baseUrl;
    public void SetBaseUrl(string baseUrl) => _baseUrl = baseUrl;
    public Dictionary<AuthenticationScheme, string> GetCredentials() => _credentials;
    public void SetCredentials(Dictionary<AuthenticationScheme, string> credentials) => _credentials = credentials;
    public TimeSpan GetTimeout() => _timeout;
    public void SetTimeout(TimeSpan timeout) => _timeout = timeout;
    public int GetBatchSize() => _batchSize;
    public void SetBatchSize(int batchSize) => _batchSize = batchSize;
    public int GetRetryCount() => _retryCount;
    public void SetRetryCount(int retryCount) => _retryCount = retryCount;
    public Dictionary<string, string> GetHeaders() => _headers;
    public void SetHeaders(Dictionary<string, string> headers) => _headers = headers;
    public Action<string, Exception> GetErrorLogger() => _errorLogger;
    public void SetErrorLogger(Action<string, Exception> errorLogger) => _errorLogger = errorLogger;


    public static ClientOptions Create(string baseUrl, string? accessToken, string? serviceToken,
        Action<string, Exception> onErrorCallback,
        Dictionary<string, string>? headers, TimeSpan timeout, int batchSize, int retryCount) {
        var credentials = new Dictionary<AuthenticationScheme, string>();
        // Empty or null tokens are left out, so an options object may have no credentials at all.
        if(!string.IsNullOrEmpty(accessToken)) credentials[AuthenticationScheme.NordeBexAuth] = accessToken;
        if(!string.IsNullOrEmpty(serviceToken)) credentials[AuthenticationScheme.ServiceToken] = serviceToken;

        var settings = new ClientOptions();

        settings.SetBaseUrl(baseUrl);
        settings.SetCredentials(credentials);
        settings.SetHeaders(headers);

        // A null callback becomes a no-op, so ThrowSettingsError can always invoke it.
        Action<string, Exception> onErrorCallback2 = onErrorCallback ?? ((m, e) => { });
        settings.SetErrorLogger(onErrorCallback2);

        // A zero timeout means the caller did not set one, and it falls back to 30 seconds.
        // Negative values pass through unchanged.
        settings.SetTimeout(timeout == default
            ? TimeSpan.FromSeconds(30)
            : timeout);
        settings.SetRetryCount(retryCount);
        settings.SetBatchSize(batchSize);

        return settings;
    }


    public void Validate() {
        if(string.IsNullOrEmpty(GetBaseUrl())) ThrowSettingsError(StringTable.kjf(1874119286));

        // An empty dictionary passes this check. Only a null one fails.
        if(GetCredentials() == null) ThrowSettingsError(StringTable.kjf(1874119273));

        foreach(KeyValuePair<AuthenticationScheme, string> key in GetCredentials())
            if(string.IsNullOrEmpty(key.Value)) ThrowSettingsError(string.Format(StringTable.kjf(1874119191),
                StringTable.kjf(1874119273), key.Key));

        // A retry count of 0 is allowed, but the batch size must be at least 1.
        if(GetRetryCount() < 0) ThrowSettingsError(StringTable.kjf(1874119177));
        if(GetBatchSize() <= 0) ThrowSettingsError(StringTable.kjf(1874119224));
    }

    /// <summary>
    /// The error is sent to the logger before it is thrown, so the logger sees it even if the
    /// caller catches it.
    /// </summary>
    private void ThrowSettingsError(string errorMessage) {
        var message = StringTable.kjf(1874119207) + errorMessage + StringTable.kjf(1874119115);
        var exception = new ConfigurationException2(message);
        GetErrorLogger()?.Invoke(message, exception);
        throw exception;
    }


    /// <summary>
    /// Changes and returns the caller's dictionary when one is given. Any existing values under
    /// these two keys are overwritten.
    /// </summary>
    public static Dictionary<string, string> AddEnvironmentInfo(Dictionary<string, string>? parameters) {
        parameters ??= new Dictionary<string, string>();
        parameters[StringTable.kjf(1874119149)] = Environment.MachineName;
        parameters[StringTable.kjf(1874119069)] = Environment.UserName;
        return parameters;
    }

}
