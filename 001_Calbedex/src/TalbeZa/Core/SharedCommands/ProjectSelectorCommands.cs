/*
 * Forwards project listing and project selection to delegates that are assigned from outside,
 * under the "ProjectSelectorCommands" namespace. Each delegate must be set before its method runs.
 */
using TalbeZa.Projects;
using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands
{
    class ProjectSelectorCommands : ServiceCommandsBase
    {
        public override string CommandsNamespace => "ProjectSelectorCommands";

        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

        public void SelectProject(WebViewProject webViewProject)
        {
            SelectProjectAction(webViewProject);
        }

        public List<WebViewProject> GetProjects()
        {
            // Returns the delegate's list as it is, with no filtering.
            return GetProjectsAction();
        }
    }
}
