/*
 * Collects the model, project and discipline details used to start a share, plus fields about an
 * existing file and its last update.
 */
using System;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

[CollabFeature]
internal class PluginWeb_ShareInitData
{
    public string                     ModelName                 { get; set; }
    public string                     ModelPath                 { get; set; }
    /// <summary>
    /// Unlike the delivery init data, the discipline here carries both an id and a name, not a
    /// single string.
    /// </summary>
    public PluginWeb_UserGroupInfo    UserDiscipline            { get; set; }
    public string                     ProjectName               { get; set; }
    public bool                       IsOverwritingExistingFile { get; set; }
    /// <summary>
    /// DateTime is a value type, so if this is never set it reads as DateTime.MinValue rather than
    /// null.
    /// </summary>
    public DateTime                   LastUpdatedDate           { get; set; }
    public string                     ExistingFileName          { get; set; }
}
