/*
 * Wraps an ICoreMapper built for a domain, subdomain and host application, caching ProjectRecord
 * results for five minutes, and keeps the refresh token model passed in.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ApiCacheClient : IProjectDataSource
{
    private readonly ICoreMapper _client;
    private Identifier2 _tokenModel;

    #region constructor
    public ApiCacheClient(string domain, string subDomain, BimSoftware tokenModel, Identifier2 tokenModelRefresh)
    {
        var settings = new Dictionary<Type, TimeSpan> { {typeof(ProjectRecord), TimeSpan.FromMinutes(5)} };

        _client = new NameProvider(domain, subDomain, StringTable.Get(1874117494), HostProductExtensions.ToHostApplication(tokenModel), settings);
        _tokenModel = tokenModelRefresh;
    }
    #endregion //constructor

    #region static methods
    internal static bool IsClientError<Response>(Exception e) where Response : FileOperationResult
    {
        var hrException = e as HttpStatusException;

        // True only for an HttpStatusException with a status of 400–499, so 404 yields true while
        // 500 or any other exception type yields false.
        return hrException != null && (int)hrException.GetStatusCode() >= 400 && (int)hrException.GetStatusCode() < 500;
    }
    #endregion //static methods
}
