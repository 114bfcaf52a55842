using System;
using System.Collections.Generic;

internal interface IDataServiceSource
{
    HostResult<ProjectListResponse> GetProjectList();
    HostResult<Project> GetUserProfile();
    HostResult<string> GetUserName(FileKey key);
    HostResult<List<ItemRequest>> GetRoleList();
    HostResult<DownloadableFile> GetFileInfo(FileKey key);
    UploadTask CreateUploadTask(FileKey key, string fileName, long size, string checkSum, string folderId, string comment);
    HostResult<ExistingFileReference> GetDownloadUrl(FileKey key, string fileName, long version);
}
