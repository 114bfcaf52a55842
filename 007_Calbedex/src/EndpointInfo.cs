/*
 * Holds one named service endpoint's settings, with a fixed set of presets built from
 * resource-string lookups when the type is first used. Create fills a default instance through
 * private setters, so the presets cannot be changed from outside. Equality and hashing compare the
 * key, host, API path, tenant and callback URL, and ignore the label.
 */
using System;

public struct EndpointInfo : IEquatable<EndpointInfo>
{
    private string key;
    private string label;
    private string host;
    private string apiPath;
    private string tenant;
    private string callbackUrl;

    /// <summary>
    /// Static fields initialize in textual order when the type is first touched, so
    /// ResourceStringLoader must be ready by then. For most presets the API path is the string
    /// passed as the label, joined with a path segment.
    /// </summary>
    public static readonly EndpointInfo Production = Create(
        Lookup(1372551957),
        Lookup(1372551913),
        Lookup(1372551858),
        AppUtilities.JoinUrlPath(Lookup(1372551913), new string[] { Lookup(1372551828) }),
        Lookup(1372551821),
        Lookup(1372551756));

    public static readonly EndpointInfo Staging = Create(
        Lookup(1372552698),
        Lookup(1372552626),
        Lookup(1372552620),
        AppUtilities.JoinUrlPath(Lookup(1372552626), new string[] { Lookup(1372551828) }),
        Lookup(1372552591),
        Lookup(1372552520));

    public static readonly EndpointInfo Development = Create(
        Lookup(1372552698),
        Lookup(1372552460),
        Lookup(1372552620),
        AppUtilities.JoinUrlPath(Lookup(1372552460), new string[] { Lookup(1372552396) }),
        Lookup(1372552591),
        Lookup(1372552344));

    /// <summary>
    /// Demo uses the same lookups as Production except the host, so the two compare unequal.
    /// </summary>
    public static readonly EndpointInfo Demo = Create(
        Lookup(1372551957),
        Lookup(1372551913),
        Lookup(1372552620),
        AppUtilities.JoinUrlPath(Lookup(1372551913), new string[] { Lookup(1372551828) }),
        Lookup(1372551821),
        Lookup(1372551756));

    public static readonly EndpointInfo Training = Create(
        Lookup(1372552263),
        Lookup(1372551913),
        Lookup(1372552620),
        AppUtilities.JoinUrlPath(Lookup(1372551913), new string[] { Lookup(1372551828) }),
        Lookup(1372552214),
        Lookup(1372551756));

    public static readonly EndpointInfo Sandbox = Create(
        Lookup(1372552698),
        Lookup(1372552460),
        Lookup(1372553168),
        AppUtilities.JoinUrlPath(Lookup(1372552460), new string[] { Lookup(1372552396) }),
        Lookup(1372552591),
        Lookup(1372552344));

    /// <summary>
    /// Test differs from Production in key and tenant, and from Training only in host.
    /// </summary>
    public static readonly EndpointInfo Test = Create(
        Lookup(1372552263),
        Lookup(1372551913),
        Lookup(1372551858),
        AppUtilities.JoinUrlPath(Lookup(1372551913), new string[] { Lookup(1372551828) }),
        Lookup(1372552214),
        Lookup(1372551756));

    /// <summary>
    /// Legacy reads its API path straight from a lookup instead of joining it. Legacy and Offline
    /// are the only presets with a null callback URL.
    /// </summary>
    public static readonly EndpointInfo Legacy = Create(
        Lookup(1372552263),
        Lookup(1372553105),
        Lookup(1372553043),
        Lookup(1372553006),
        Lookup(1372551821),
        null);

    public static readonly EndpointInfo Offline = Create(
        Lookup(1372552698),
        Lookup(1372552920),
        Lookup(1372552877),
        AppUtilities.JoinUrlPath(Lookup(1372552920), new string[] { Lookup(1372551828) }),
        Lookup(1372552591),
        null);

    public string Key
    {
        get { return key; }
        private set { key = value; }
    }

    public string GetLabel()
    {
        return label;
    }

    private void SetLabel(string value)
    {
        label = value;
    }

    public string GetHost()
    {
        return host;
    }

    private void SetHost(string value)
    {
        host = value;
    }

    public string GetApiPath()
    {
        return apiPath;
    }

    private void SetApiPath(string value)
    {
        apiPath = value;
    }

    public string GetTenant()
    {
        return tenant;
    }

    private void SetTenant(string value)
    {
        tenant = value;
    }

    public string GetCallbackUrl()
    {
        return callbackUrl;
    }

    private void SetCallbackUrl(string value)
    {
        callbackUrl = value;
    }

    /// <summary>
    /// Label is left out, so two instances that differ only in label are equal. String == compares
    /// by value, and two nulls match.
    /// </summary>
    public bool Equals(EndpointInfo other)
    {
        return Key == other.Key
            && GetHost() == other.GetHost()
            && GetApiPath() == other.GetApiPath()
            && GetTenant() == other.GetTenant()
            && GetCallbackUrl() == other.GetCallbackUrl();
    }

    public override bool Equals(object obj)
    {
        if (obj is EndpointInfo)
        {
            return Equals((EndpointInfo)obj);
        }
        return false;
    }

    /// <summary>
    /// Each field is folded in by multiplying by 397 and XOR-ing. The unchecked block lets the
    /// product wrap on overflow instead of throwing. Null fields add 0, and label is skipped to
    /// stay consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = Key != null ? Key.GetHashCode() : 0;
            hash = (hash * 397) ^ (GetHost() != null ? GetHost().GetHashCode() : 0);
            hash = (hash * 397) ^ (GetApiPath() != null ? GetApiPath().GetHashCode() : 0);
            hash = (hash * 397) ^ (GetTenant() != null ? GetTenant().GetHashCode() : 0);
            hash = (hash * 397) ^ (GetCallbackUrl() != null ? GetCallbackUrl().GetHashCode() : 0);
            return hash;
        }
    }

    private static string Lookup(int id)
    {
        return ResourceStringLoader.LookupString(id);
    }

    /// <summary>
    /// The setters run on a local copy before it is returned. Calling them on a readonly static
    /// field of this struct would change a temporary copy instead.
    /// </summary>
    private static EndpointInfo Create(string key, string label, string host, string apiPath, string tenant, string callbackUrl)
    {
        EndpointInfo info = default(EndpointInfo);
        info.Key = key;
        info.SetLabel(label);
        info.SetHost(host);
        info.SetApiPath(apiPath);
        info.SetTenant(tenant);
        info.SetCallbackUrl(callbackUrl);
        return info;
    }
}
