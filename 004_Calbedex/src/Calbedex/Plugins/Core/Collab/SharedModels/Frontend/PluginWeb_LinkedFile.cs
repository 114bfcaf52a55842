/*
 * Wraps a cached linked file for the web side. It reads id, name, date, discipline and
 * removability from the cache item and derives a status once, at construction.
 */
namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

public class PluginWeb_LinkedFile
{
    private readonly CacheItem _linkedFile;
    public LinkedFileStatus Status;
    private bool      _isSelected;
    
    public PluginWeb_LinkedFile(CacheItem linkedFile)
    {
        _linkedFile = linkedFile;
        // Missing applies only to non-personal files not found in the project. For example,
        // NotFoundInProject true, IsPersonal false and IsOutdated true gives MissingOutdated,
        // while the same with IsPersonal true gives Outdated. Later changes to the cache item do
        // not update Status.
        Status = _linkedFile.LinkInfo.NotFoundInProject && !_linkedFile.LinkInfo.IsPersonal
                 ? (_linkedFile.IsOutdated ? LinkedFileStatus.MissingOutdated : LinkedFileStatus.Missing)
                 : (_linkedFile.IsOutdated ? LinkedFileStatus.Outdated : LinkedFileStatus.UpToDate);
    }

    public string FileId => _linkedFile.ServerFile.Id.ToString();

    public string Name => _linkedFile.ServerFile.Name;

    public string UpdatedDate => _linkedFile.ServerFile.UpdatedDateTime.ToString();

    public bool IsSelected
    {
        get => _isSelected;
        set => _isSelected = value;
    }
    
    public string Title => "";
    public string ActiveView => "";
    
    public string DisciplineId => _linkedFile.DisciplineId.ToString();

    public bool CanRemove => _linkedFile.LinkInfo.CanRemove;
}
