/// <summary>
/// Builds upload request parts; every part is created with the current partNumber, which starts at
/// 1.
/// </summary>
public class UploadRequestBuilder : XmlApiClient
{
    protected int partNumber = 1;

    public UploadRequestBuilder(string filepath) : base(filepath, false)
    {
    }

    protected XmlApiClient.RequestBuilder CreatePart(string name)
    {
        return new XmlApiClient.RequestBuilder(name, partNumber);
    }

    public void AddFormField(string name, string value)
    {
        // A plain name/value field.
        ExecuteXml(CreatePart(StringResolver.Resolve(539591645)).WithAttribute(StringResolver.Resolve(539591617), name).WithAttribute(StringResolver.Resolve(539591474), value));
    }

    public void AddFileField(byte[] blob, string filename, string folderName, string location)
    {
        // A whole file sent in one part, along with its name, folder and location.
        ExecuteXml(CreatePart(StringResolver.Resolve(539591459)).WithParameter(StringResolver.Resolve(539591445), blob).WithAttribute(StringResolver.Resolve(539591474), filename).WithAttribute(StringResolver.Resolve(539591617), folderName).WithAttribute(StringResolver.Resolve(539591430), location));
    }

    public void AddChunkField(byte[] blob, string filename, string folderName, long position, long length)
    {
        // A single chunk of a file; position and length give where this blob sits within the full
        // file.
        ExecuteXml(CreatePart(StringResolver.Resolve(539591543)).WithParameter(StringResolver.Resolve(539591445), blob).WithAttribute(StringResolver.Resolve(539591474), filename).WithAttribute(StringResolver.Resolve(539591617), folderName).WithAttribute(StringResolver.Resolve(539591526), position).WithAttribute(StringResolver.Resolve(539591513), length));
    }

    public void AddChunkFieldWithTag(byte[] blob, string filename, string folderName, long position, long length, string location)
    {
        // Same as AddChunkField, plus the location attribute.
        ExecuteXml(CreatePart(StringResolver.Resolve(539591497)).WithParameter(StringResolver.Resolve(539591445), blob).WithAttribute(StringResolver.Resolve(539591474), filename).WithAttribute(StringResolver.Resolve(539591617), folderName).WithAttribute(StringResolver.Resolve(539591526), position).WithAttribute(StringResolver.Resolve(539591513), length).WithAttribute(StringResolver.Resolve(539591430), location));
    }
}
