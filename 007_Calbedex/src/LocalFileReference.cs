/*
 * Presents a linked model file, identified by its path, as a tree item. Its state and actions are
 * all delegated to an ISettingsSource keyed by that path.
 */
using System.IO;
using System.Linq;

public sealed class LocalFileReference : ITreeItem, IEntityReference, IDefaultSettings
{
    private readonly GuidIdentifier _document;
    private readonly string _name;
    private readonly string _filePath;
    private readonly ISettingsSource _settingsSource;

    public LocalFileReference(GuidIdentifier document, string name, string filePath, ISettingsSource settingsSource)
    {
        _document = document;
        _name = name;
        _filePath = filePath;
        _settingsSource = settingsSource;
    }

    public GuidIdentifier Document => _document;

    public string Name => _name;

    /// <summary>
    /// Returns the file's hash from FileHasher, not its name, or an empty string when the file does
    /// not exist.
    /// </summary>
    public string FileName
    {
        get
        {
            return FileExists
                ? FileHasher.HashFile(FilePath)
                : string.Empty;
        }
    }

    public string FilePath => _filePath;

    public bool FileExists => File.Exists(FilePath);

    public bool IsSelectable => _settingsSource.IsLinkLoaded(FilePath);

    public bool IsExpanded
    {
        get
        {
            var projectIds = _settingsSource.GetLinkedProjectIds(FilePath);
            // This is true only when every project linked to this path is the current project. An
            // empty id list also gives true, since All over no items is true.
            return projectIds.All(projectId => projectId == _settingsSource.GetProjectUniqueId());
        }
    }

    /// <summary>
    /// The three Load methods pass the path to different settings-source actions: attaching the
    /// link, deleting the linked model and deleting the model file.
    /// </summary>
    public OperationResult2 LoadSummary()
    {
        return _settingsSource.AttachRevitLink(FilePath);
    }

    public OperationResult2 LoadDetails()
    {
        return _settingsSource.DeleteLinkedModel(FilePath);
    }

    public OperationResult2 LoadHistory()
    {
        return _settingsSource.DeleteLinkedModelFile(FilePath);
    }
}
