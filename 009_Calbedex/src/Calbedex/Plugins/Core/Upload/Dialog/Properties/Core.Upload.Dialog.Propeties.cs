namespace Calbedex.Plugins.Core.Upload.Dialog.Properties;
internal enum CustomPropertyId
{
    IfcModelPropertyConfig = -998,
    ActiveViewPropertyId = -997,
    /// <summary>
    /// Counts up from -997, so this is -996 and CalbedexLevelCreation is -986.
    /// </summary>
    BoxFolderPropertyConfig,
    CalbedexLevel,
    Discipline,
    Subdiscipline,
    DrawingNumber,
    FileName,
    FileVersion,
    UploadDate,
    BoxStatus,
    Title,
    CalbedexLevelCreation,
}
