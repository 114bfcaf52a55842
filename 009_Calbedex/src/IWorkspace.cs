using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IWorkspace
{
    IProjectApiService GetDocument();
    IProjectDataSource GetProjectData();
    ServerErrorHandler GetSettings();
    ConfigProvider GetLogger();
    IProjectApiService OpenDocument(BimSoftware software, string path);
}
