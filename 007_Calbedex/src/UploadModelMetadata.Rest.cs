using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

internal sealed class ProjectSelectorPanel : IValueSourceProvider
{
    // Fields
    private readonly string baseUrl;

    private readonly ProjectSelectorCommands commands;

    // Constructors
    public ProjectSelectorPanel(Action<AccessItem> projectPickedAction, List<AccessItem> projects, string baseURL)
    {
        ProjectSelectorState state = new ProjectSelectorState();
        state.Projects = projects;
        state.OnSelected = projectPickedAction;
        baseUrl = baseURL;
        commands = new ProjectSelectorCommands();
        // The page reaches the project list and the selection callback only through these two
        // commands.
        commands.GetProjectsAction = new Func<List<WebViewProject>>(state.GetProjects);
        commands.SelectProjectAction = new Action<WebViewProject>(state.SelectProject);
    }

    // Methods
    public WebViewOptions GetValueSource()
    {
        WebViewOptions options = new WebViewOptions();
        options.SetHeight(725);
        options.SetWidth(750);
        options.SetTitle(ResourceStringLoader.LookupString(1372545894));
        // The Uri constructor throws if the base URL plus path does not form an absolute URI.
        options.SetUrl(new Uri(baseUrl + ResourceStringLoader.LookupString(1372545881)).ToString());
        Logger.LogDebug(ResourceStringLoader.LookupString(1372545851) + options.GetUrl(), null);
        // The same command module instance is handed to every options object this panel creates.
        options.SetCommands(new List<CommandModule>() { commands });
        return options;
    }

    // Nested Types
    private sealed class ProjectSelectorState
    {
        // Fields
        public List<AccessItem> Projects;

        public Action<AccessItem> OnSelected;

        // Methods
        internal List<WebViewProject> GetProjects()
        {
            // The mapping delegate is created once and reused. Each call still builds a new list
            // from the current Projects.
            Func<AccessItem, WebViewProject> selector = ProjectMapper.CachedSelector;
            if (selector == null)
            {
                selector = new Func<AccessItem, WebViewProject>(ProjectMapper.Instance.MapProject);
                ProjectMapper.CachedSelector = selector;
            }
            return Enumerable.ToList(Enumerable.Select(Projects, selector));
        }

        internal void SelectProject(WebViewProject project)
        {
            ProjectMatchState match = new ProjectMatchState();
            match.Target = project;
            // If no project has the picked ID, OnSelected is still called, with null.
            AccessItem selected = Enumerable.FirstOrDefault(Projects, new Func<AccessItem, bool>(match.MatchesTarget));
            OnSelected(selected);
        }
    }

    private sealed class ProjectMatchState
    {
        // Fields
        public WebViewProject Target;

        // Methods
        internal bool MatchesTarget(AccessItem item)
        {
            // The picked ID is compared as a long against the item's identifier.
            return item.uyi == (long)Target.ID;
        }
    }

    [Serializable]
    private sealed class ProjectMapper
    {
        // Fields
        public static Func<AccessItem, WebViewProject> CachedSelector;

        public static readonly ProjectMapper Instance;

        // Constructors
        static ProjectMapper()
        {
            Instance = new ProjectMapper();
        }

        // Methods
        internal WebViewProject MapProject(AccessItem item)
        {
            WebViewProject project = new WebViewProject();
            project.ID = (EntityId)item.uyi;
            project.Name = item.uyg;
            project.IsFavorited = item.IsFavorite();
            project.PhotoURL = item.GetPhotoUrl();
            project.IsBuild = item.uyh.Contains((ApplicationInfo)1) || item.uyh.Contains((ApplicationInfo)5);
            return project;
        }
    }
}

internal static class CadProgramExtensions2
{
    // Methods
    public static ViewModels.CadProgramEnum ToCadProgramEnum(this CadProgram program)
    {
        switch (program)
        {
            case CadProgram.Revit:
                return ViewModels.CadProgramEnum.Revit;
            case CadProgram.ArchiCad:
                return ViewModels.CadProgramEnum.ArchiCAD;
            case CadProgram.Navisworks:
                return ViewModels.CadProgramEnum.Navisworks;
            case CadProgram.Tekla:
                return ViewModels.CadProgramEnum.Tekla;
            // Any program without a case here, including future enum values, maps to Unknown.
            default:
                return ViewModels.CadProgramEnum.Unknown;
        }
    }
}

