/// <summary>
/// Holds the descriptive data of one drawing file, such as its file name, guid, discipline,
/// revision, author, three date values, width and height, together with the request session and
/// drawing type it belongs to. Each value sits in a private field behind a getter and setter pair,
/// with Session as the one C# property. No setter checks or converts its input, so nulls and any
/// other values are stored as given and read back unchanged. Instances carry state only and call no
/// other code.
/// </summary>
public sealed class FileMetadata
{
    private RequestData _session;
    private DrawingType _context;
    private string _fileName;
    private string _guid;
    private string _discipline;
    private string _revision;
    private string _author;
    private string _description;
    /// <summary>
    /// _isSynced stays false until SetIsSynced is called.
    /// </summary>
    private bool _isSynced;
    /// <summary>
    /// The three dates are typed as nullable Vector32; null means the value was not given.
    /// </summary>
    private Vector32? _createdDate;
    private Vector32? _updatedDate;
    private Vector32? _approvedDate;
    /// <summary>
    /// Width and height are nullable, so a missing value stays null and is kept distinct from a
    /// stored 0.
    /// </summary>
    private double? _width;
    private double? _height;

    public RequestData Session
    {
        get => _session;
        set => _session = value;
    }

    public DrawingType GetContext() => _context;
    public void SetContext(DrawingType value) => _context = value;

    public string GetFileName() => _fileName;
    public void SetFileName(string value) => _fileName = value;

    public string GetGuid() => _guid;
    public void SetGuid(string value) => _guid = value;

    public string GetDiscipline() => _discipline;
    public void SetDiscipline(string value) => _discipline = value;

    public string GetRevision() => _revision;
    public void SetRevision(string value) => _revision = value;

    public string GetAuthor() => _author;
    public void SetAuthor(string value) => _author = value;

    public string GetDescription() => _description;
    public void SetDescription(string value) => _description = value;

    public bool GetIsSynced() => _isSynced;
    public void SetIsSynced(bool value) => _isSynced = value;

    public Vector32? GetCreatedDate() => _createdDate;
    public void SetCreatedDate(Vector32? value) => _createdDate = value;

    public Vector32? GetUpdatedDate() => _updatedDate;
    public void SetUpdatedDate(Vector32? value) => _updatedDate = value;

    public Vector32? GetApprovedDate() => _approvedDate;
    public void SetApprovedDate(Vector32? value) => _approvedDate = value;

    public double? GetWidth() => _width;
    public void SetWidth(double? value) => _width = value;

    public double? GetHeight() => _height;
    public void SetHeight(double? value) => _height = value;
}
