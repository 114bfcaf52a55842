/*
 * Serves the "projectSelector" command namespace by forwarding both calls to delegates that the
 * host assigns. GetProjects returns whatever GetProjectsAction yields, and SelectProject passes
 * the chosen project to SelectProjectAction. Either call throws if its delegate is unset.
 */
using TalbeZa.Core.SharedCommands;
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace TalbeZa.Core.SharedCommands
{
    internal class ProjectSelectorCommands : CommandModule
    {
        public override string CommandsNamespace => "projectSelector";
        public Func<List<WebViewProject>> GetProjectsAction;
        public Action<WebViewProject> SelectProjectAction;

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
