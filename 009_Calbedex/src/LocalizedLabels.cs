/// <summary>
/// DisplayNameProvider over the given path that returns fixed names for its XML element and path
/// element.
/// </summary>
internal sealed class LocalizedLabels : DisplayNameProvider
{
    public LocalizedLabels(string path) : base(path) { }

    public override string GetXmlName()
    {
        return "Uploader";
    }

    public override string GetPathElementName()
    {
        return "Calbedex.Plugins.Core.Uploading.Log";
    }
}
