/*
 * Frontend view of one versioned linked file. The status is computed once in the constructor from
 * the previous and current versions, and the id, name and date properties read the current version
 * on each access. Title and ActiveView are always empty strings.
 */
using Autodesk.Revit.DB;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public class PluginWeb_LinkedFile
{
    private readonly VersionedElementInfo _linkedFile;

    public LinkedFileStatus Status;

    public PluginWeb_LinkedFile(VersionedElementInfo linkedFile)
    {
        _linkedFile = linkedFile;
        // A private previous version that is not the active-window file gives PrivatePublishedFile
        // or PrivateMemberFile, depending on whether the file is published. Any other file gives
        // LinkedFromPublished when published and LocalModel otherwise. For example, a published
        // file whose previous version is not private becomes LinkedFromPublished.
        Status = _linkedFile.Previous().IsPrivateFile() && !_linkedFile.Previous().IsActiveWindowFile()
            ? (_linkedFile.IsPublishedFile() ? LinkedFileStatus.PrivatePublishedFile : LinkedFileStatus.PrivateMemberFile)
            : _linkedFile.IsPublishedFile()
                ? LinkedFileStatus.LinkedFromPublished
                : LinkedFileStatus.LocalModel;
    }

    public string FileId => _linkedFile.Current().ModelId().ToString();

    public string Name => _linkedFile.Current().VersionName();

    public string UpdatedDate => _linkedFile.Current().FromDate().ToString();

    /// <summary>
    /// Boolean flag indicating if this file is currently checked for dialog toggling
    /// </summary>
    public bool IsSelected { get; set; }

    public string Title => "";

    public string ActiveView => "";

    public string DisciplineId => _linkedFile.Key().ToString();
    /// <summary>
    /// Removability comes from the previous version, unlike the display properties above, which
    /// read the current one.
    /// </summary>
    public bool CanRemove => _linkedFile.Previous().CanRemove();
}
