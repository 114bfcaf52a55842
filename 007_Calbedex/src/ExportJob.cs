/*
 * Holds one document's identifier, name and modification time as given at construction, and
 * queries the injected IDataGateway for everything else. FileName and CreateOutputPath call the
 * gateway with that identifier on each call, and nothing fetched from it is cached.
 */
using System;

public sealed class ExportJob : ITimestampedItem, IEntityReference, IRootSettings
{
    private readonly GuidIdentifier document;
    private readonly string name;
    private readonly DateTime lastModified;
    private readonly IDataGateway gateway;

    public ExportJob(GuidIdentifier document, string name, DateTime lastModified, IDataGateway gateway)
    {
        this.document = document;
        this.name = name;
        this.lastModified = lastModified;
        this.gateway = gateway;
    }

    public GuidIdentifier Document()
    {
        return document;
    }

    public string Name()
    {
        return name;
    }

    public string FileName()
    {
        Tracked<string> fileNames = gateway.GetFileNames(Document());
        // The lookup key is a resource format string filled with the name first and the document
        // identifier second.
        return fileNames.GetValueFor(string.Format(ResourceStringLoader.LookupString(1372531475), Name(), Document()));
    }

    public DateTime GetLastModified()
    {
        return lastModified;
    }

    public OperationResult2 CreateOutputPath()
    {
        return gateway.CreateDownloadJob(Document());
    }
}
