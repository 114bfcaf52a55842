/*
 * Holds the values that describe sharing a model: name, path, project and discipline, plus whether
 * an existing file (with its name and update date) is overwritten.
 */
using System;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

[ExportedCommands]
internal class PluginWeb_ShareInitData
{
    public string ModelName { get; set; }

    public string ModelPath { get; set; }

    public PluginWeb_UserGroupInfo UserDiscipline { get; set; }

    public string ProjectName { get; set; }

    public bool IsOverwritingExistingFile { get; set; }

    public DateTime LastUpdatedDate { get; set; }

    public string ExistingFileName { get; set; }
}
