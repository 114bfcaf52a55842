using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using System;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

/// <summary>
/// Init Data model class 
/// </summary>
[CommandGroup]
internal class PluginWeb_ShareInitData
{
    /// <summary>
    /// Name of Model file being published
    /// </summary>
    public string? ModelName { get; set; }

    /// <summary>
    /// Path of Model.
    /// </summary>
    public string? ModelPath { get; set; }

    /// <summary>
    /// Discipline user is publishing with
    /// </summary>
    public PluginWeb_UserGroupInfo UserDiscipline { get; set; }

    /// <summary>
    /// Project name of selected Account.
    /// </summary>
    public string? ProjectName { get; set; }

    /// <summary>
    /// Flag to indicate if user is intending to overwrite existing file.
    /// </summary>
    public bool IsOverwritingExistingFile { get; set; } = false;

    /// <summary>
    /// Last updated date.
    /// </summary>
    public DateTime LastUpdatedDate { get; set; }

    /// <summary>
    /// The name of existing file we are overwriting (when <see cref="IsOverwritingExistingFile"/> is true) else null
    /// </summary>
    public string? ExistingFileName { get; set; }
}
