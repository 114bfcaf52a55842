/// <summary>
/// Builds an upload as a series of parts on top of XmlApiClientBase; each Add method creates one
/// part through CreatePart, adds its attributes and passes it straight to ExecuteRequest. Form
/// fields carry a name and a value. File fields add a byte blob, a filename, a folder and a
/// location. Chunk fields replace the location with a position and a length, and the tagged chunk
/// variant carries all of them. CreatePart stamps every part with partNumber. These methods never
/// change that number, so it stays at its starting value of 1 unless a subclass sets it.
/// </summary>
public class UploadRequestBuilder : XmlApiClientBase
{
    protected int partNumber = 1;

    public UploadRequestBuilder(string filepath) : base(filepath, null, false)
    {
    }

    protected XmlApiClientBase.RequestBuilder CreatePart(string name)
    {
        return new XmlApiClientBase.RequestBuilder(name, partNumber);
    }

    public void AddFormField(string name, string value)
    {
        // In the file and chunk methods, the folder name goes under the same resolved key used
        // here for the name, and the filename under the same key used here for the value.
        ExecuteRequest(CreatePart(StringResolver.Resolve(539591645)).AddAttribute(StringResolver.Resolve(539591617), name).AddAttribute(StringResolver.Resolve(539591474), value));
    }

    public void AddFileField(byte[] blob, string filename, string folderName, string location)
    {
        ExecuteRequest(CreatePart(StringResolver.Resolve(539591459)).AddObject(StringResolver.Resolve(539591445), blob).AddAttribute(StringResolver.Resolve(539591474), filename).AddAttribute(StringResolver.Resolve(539591617), folderName).AddAttribute(StringResolver.Resolve(539591430), location));
    }

    public void AddChunkField(byte[] blob, string filename, string folderName, long position, long length)
    {
        // Repeats AddFileField's blob, filename and folder attributes under a different part name,
        // with position and length in place of location.
        ExecuteRequest(CreatePart(StringResolver.Resolve(539591543)).AddObject(StringResolver.Resolve(539591445), blob).AddAttribute(StringResolver.Resolve(539591474), filename).AddAttribute(StringResolver.Resolve(539591617), folderName).AddAttribute(StringResolver.Resolve(539591526), position).AddAttribute(StringResolver.Resolve(539591513), length));
    }

    public void AddChunkFieldWithTag(byte[] blob, string filename, string folderName, long position, long length, string location)
    {
        // Combines the chunk attributes with AddFileField's location attribute, under a part name
        // of its own.
        ExecuteRequest(CreatePart(StringResolver.Resolve(539591497)).AddObject(StringResolver.Resolve(539591445), blob).AddAttribute(StringResolver.Resolve(539591474), filename).AddAttribute(StringResolver.Resolve(539591617), folderName).AddAttribute(StringResolver.Resolve(539591526), position).AddAttribute(StringResolver.Resolve(539591513), length).AddAttribute(StringResolver.Resolve(539591430), location));
    }
}
