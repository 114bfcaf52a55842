/*
 * Forwards the project listing and selection commands to GetProjectsAction and
 * SelectProjectAction, which must be assigned before either command is called.
 */
using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands
{
    internal class ProjectSelectorCommands : PluginCommands
    {
        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;
        public override string CommandsNamespace => "ProjectSelectorCommands";

        public void SelectProject(WebViewProject webViewProject)
        {
            SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            return GetProjectsAction();
        }
    }
}
