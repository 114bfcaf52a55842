using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

internal sealed class ModelRecord
{
    // Fields
    private long buildingModelId;

    private long folderId;

    private string name;

    private bool modelFile;

    private List<MetadataValue> metadata;

    public long BuildingModelId
    {
        get
        {
            return buildingModelId;
        }
        set
        {
            buildingModelId = value;
        }
    }

    public long FolderId
    {
        get
        {
            return folderId;
        }
        set
        {
            folderId = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public bool ModelFile
    {
        get
        {
            return modelFile;
        }
        set
        {
            modelFile = value;
        }
    }

    public List<MetadataValue> Metadata
    {
        get
        {
            return metadata;
        }
        set
        {
            metadata = value;
        }
    }
}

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
            project.IsFavorited = item.fnu();
            project.PhotoURL = item.fnw();
            project.IsBuild = item.uyh.Contains((ApplicationInfo)1) || item.uyh.Contains((ApplicationInfo)5);
            return project;
        }
    }
}

public sealed class WebViewOptions
{
    // Fields
    private string title;

    private int width;

    private int minWidth;

    private int height;

    private int minHeight;

    private double positionX;

    private double positionY;

    private string footer;

    private string url;

    private List<CommandModule> commands;

    /// <summary>
    /// A window is resizable unless told otherwise. Sizes, minimums and position stay 0 until set.
    /// </summary>
    private bool isResizable = true;

    private Action onClosed;

    /// <summary>
    /// A zero handle means no parent window has been given.
    /// </summary>
    private IntPtr parentHandle = IntPtr.Zero;

    // Constructors
    public WebViewOptions()
    {
    }

    // Methods
    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetMinWidth()
    {
        return minWidth;
    }

    public void SetMinWidth(int value)
    {
        minWidth = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public int GetMinHeight()
    {
        return minHeight;
    }

    public void SetMinHeight(int value)
    {
        minHeight = value;
    }

    public double GetPositionX()
    {
        return positionX;
    }

    public void SetPositionX(double value)
    {
        positionX = value;
    }

    public double GetPositionY()
    {
        return positionY;
    }

    public void SetPositionY(double value)
    {
        positionY = value;
    }

    public string GetFooter()
    {
        return footer;
    }

    public void SetFooter(string value)
    {
        footer = value;
    }

    public string GetUrl()
    {
        return url;
    }

    public void SetUrl(string value)
    {
        url = value;
    }

    public List<CommandModule> GetCommands()
    {
        return commands;
    }

    public void SetCommands(List<CommandModule> value)
    {
        commands = value;
    }

    public bool GetIsResizable()
    {
        return isResizable;
    }

    public void SetIsResizable(bool value)
    {
        isResizable = value;
    }

    public Action GetOnClosed()
    {
        return onClosed;
    }

    public void SetOnClosed(Action value)
    {
        onClosed = value;
    }

    public IntPtr GetParentHandle()
    {
        return parentHandle;
    }

    public void SetParentHandle(IntPtr value)
    {
        parentHandle = value;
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

internal sealed class Deque<T> : LinkedList<T>
{
    // Methods
    public T Dequeue()
    {
        // An empty deque returns default(T) instead of throwing, so callers cannot tell it apart
        // from a stored default value.
        if (First == null)
        {
            return default(T);
        }
        T value = First.Value;
        RemoveFirst();
        return value;
    }

    public T PeekFirst()
    {
        // Like Dequeue, an empty deque yields default(T).
        if (First == null)
        {
            return default(T);
        }
        return First.Value;
    }

    public void PushFront(T item)
    {
        AddFirst(item);
    }
}

internal sealed class SplitHelpers
{
    // Methods
    public static string[] SplitAtMarkers(string text)
    {
        // At most three parts come back, and the last keeps any further '@'. For example,
        // "a@b@c@d" gives "a", "b" and "c@d". Text without '@' returns one element.
        return text.Split(new char[] { '@' }, 3);
    }
}
