/*
 * Plain data object, tagged [Frontend], holding what a share view starts with: model name and
 * path, user discipline, project name, and details for overwriting an existing file.
 */
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using System;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    [Frontend]
    class PluginWeb_ShareInitData
    {
        public string ModelName { get; set; }
        public string ModelPath { get; set; }
        public PluginWeb_UserGroupInfo UserDiscipline { get; set; }
        public string ProjectName { get; set; }
        public bool IsOverwritingExistingFile { get; set; }
        public DateTime LastUpdatedDate { get; set; }
        public string ExistingFileName { get; set; }
    }
}
