using System;
using System.Collections.Generic;

public interface IAccountService
{
    HostResult<string> GetUserName(FileKey key);
    HostResult<string> FindUserName(string email);
    HostResult<List<CacheItem>> GetProjects();
    HostResult<List<CacheEntry>> GetCacheEntries();
    ModelLink GetAccountInfo(FileKey key);
    ModelLink GetAccountInfoByIdentity(IIdentityInfo identity);
    FileKey RegisterAccount(string name, long projectId);
}
