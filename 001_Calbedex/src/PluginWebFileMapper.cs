/*
 * Maps drawing files and existing project files onto PluginWeb_File upload records, then checks
 * those records with a FluentValidation validator. GetFile builds the record from a DrawingFile,
 * and SetFile and SetBoxFile then overlay data from the existing project file and the box file.
 * UploadTargetMatch compares a source's cleaned name with a report entry's cleaned title once, at
 * construction. IfcUploadHandler builds revision view settings and pushes an IFC configuration
 * through the coordinator. The rest are small helpers: a blob writer forwarding to a client, a
 * stack over LinkedList, a size holder and a key/value assembly attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class PluginWebFileMapper : FileRepository<DrawingFile, ProjectFileItem>
{
	public override PluginWeb_File GetFile(DrawingFile model)
	{
		PluginWeb_File pluginWeb_File = new PluginWeb_File();
		// NativeCadName keeps the raw name, but FileName is sanitized first; both get the same
		// suffix.
		pluginWeb_File.NativeCadName = AppendExtension(model.Name);
		pluginWeb_File.Title = model.Name;
		pluginWeb_File.FileName = BuildFileName(model.Name);
		pluginWeb_File.NativeFileGuid = model.Guid;
		pluginWeb_File.SourceModelGuid = model.Description;
		pluginWeb_File.ParentGuid = "";
		// Any non-null entry collection marks the file as IFC, even an empty one.
		pluginWeb_File.FileAssetType = ((model.GetEntries() != null) ? DocumentKind.IFC : DocumentKind.Nothing);
		pluginWeb_File.SheetNumber = model.Category;
		pluginWeb_File.PreviewSelections = new List<PluginWeb_PreviewSelection>();
		return pluginWeb_File;
	}

	public override void SetFile(PluginWeb_File pluginWebFile, ProjectFileItem existingFile)
	{
		pluginWebFile.BuildingModelExternalId = existingFile.GetPath();
		pluginWebFile.BuildingModelId = existingFile.GetLevel();
		// The creation time is converted to local time before formatting with the resolved format
		// string.
		pluginWebFile.LastUpload = existingFile.GetCreatedAt().ToLocalTime().ToString(StringResolver.Resolve(539558100));
		// Outside admin projects the record adopts the existing file's title, replacing the
		// drawing name set by GetFile; ExistingBimTitle is set in both cases.
		if (!SessionManager.IsAdminProject())
		{
			pluginWebFile.Title = existingFile.Title;
		}
		pluginWebFile.ExistingBimTitle = existingFile.Title;
	}

	public override void SetBoxFile(PluginWeb_File pluginWebFile, CAD_BoxFile boxFile)
	{
		// Missing box file or missing properties both end up as an empty list, never null.
		pluginWebFile.Properties = (((boxFile?.Properties != null) ? PluginPropertyMapper.ToPluginProperties(boxFile.Properties) : null) ?? new List<PluginWeb_Property>());
		// A null box file keeps the file name built from the drawing.
		pluginWebFile.FileName = (string.IsNullOrEmpty(boxFile?.ExistingBoxName) ? pluginWebFile.FileName : boxFile.ExistingBoxName);
		// A fresh empty BoxData keeps the validator's BoxData rule satisfied when no box file
		// exists.
		pluginWebFile.BoxData = boxFile != null ? PluginWeb_BoxData.From(boxFile) : new PluginWeb_BoxData();
	}

	private string BuildFileName(string name)
	{
		name = AppUtilities.SanitizeFileName(name);
		name = AppendExtension(name);
		return name;
	}

	/// <summary>
	/// Adds the resolved suffix only when it is missing, so calling it twice never doubles it; null
	/// passes through unchanged.
	/// </summary>
	private string AppendExtension(string name)
	{
		if (name != null && !name.EndsWith(StringResolver.Resolve(539621166)))
		{
			name += StringResolver.Resolve(539621166);
		}
		return name;
	}
}
/// <summary>
/// The match result is computed once in the constructor, so later changes to the data or target are
/// not reflected.
/// </summary>
internal sealed class UploadTargetMatch {
    private readonly ReportEntryBase target;
    private readonly bool isMatch;
    private readonly string sourceName;
    public UploadTargetMatch(Plugin_AbstractData data, ReportEntryBase target, string sourceName) {
        this.target = target;
        isMatch = Matches(data, target);
        this.sourceName = sourceName;
    }
    public ReportEntryBase GetTarget() {
        return target;
    }
    public bool IsMatch() {
        return isMatch;
    }
    public string GetSourceName() {
        return sourceName;
    }
    /// <summary>
    /// Both sides get the suffix stripped and are sanitized before comparing. A DrawingFile with a
    /// category matches when the title is among the labels built from its name and category. Any
    /// other source matches only on equal strings.
    /// </summary>
    private static bool Matches(Plugin_AbstractData data, ReportEntryBase target) {
        string name = AppUtilities.StripKnownSuffix(data.Name);
        name = AppUtilities.SanitizeFileName(name);
        string title = AppUtilities.StripKnownSuffix(target.Title);
        title = AppUtilities.SanitizeFileName(title);
        DrawingFile drawingFile = data as DrawingFile;
        if (drawingFile == null) {
            return title == name;
        }
        if (!string.IsNullOrEmpty(drawingFile.Category)) {
            return LabelFormatter.BuildPairs(name, drawingFile.Category).Contains(title);
        }
        return title == name;
    }
}
/// <summary>
/// Each method passes its arguments unchanged to a client built from the address and optional
/// timeout.
/// </summary>
internal sealed class BlobStoreWriter {
    private readonly TimeoutRule client;
    public BlobStoreWriter(string address, TimeSpan? timeout = null) {
        client = new TimeoutRule(address, timeout);
    }
    public void SaveString(string path, string content) {
        client.PostForm(path, content);
    }
    public void SaveBytes(byte[] data, string path, string fileName, string contentType) {
        client.UploadFile(data, path, fileName, contentType);
    }
    public void SaveBytesRange(byte[] data, string path, string fileName, long offset, long totalLength) {
        client.UploadFileWithRange(data, path, fileName, offset, totalLength);
    }
    public void SaveBytesWithTag(byte[] data, string path, string fileName, long offset, long totalLength, string tag) {
        client.UploadFileWithMetadata(data, path, fileName, offset, totalLength, tag);
    }
}
internal sealed class PluginWebFileValidator : AbstractValidator<PluginWeb_File> {
    public PluginWebFileValidator() {
        AddFileNameRule();
        AddFolderRule();
    }

    private void AddFileNameRule() {
        RuleFor(r => r.FileName).NotEmpty();
    }

    private void AddFolderRule() {
        RuleFor(r => r.BoxData).NotNull();
        // The When condition skips the FolderId rule when BoxData is null, so that rule never
        // reads through a null; the NotNull rule above reports that case instead.
        RuleFor(r => r.BoxData.FolderId).NotNull().When(r => r.BoxData != null);
    }
}
/// <summary>
/// The head of the list is the top of the stack, so Push and Pop both work at First.
/// </summary>
internal sealed class LinkedStack<T> : LinkedList<T> {
    /// <summary>
    /// On an empty stack this returns default(T) without throwing, which callers cannot tell apart
    /// from a stored default value.
    /// </summary>
    public T Pop() {
        if (First == null) {
            return default(T);
        }
        T value = First.Value;
        RemoveFirst();
        return value;
    }

    public T Peek() {
        if (First != null) {
            return First.Value;
        }
        return default(T);
    }

    public void Push(T item) {
        AddFirst(item);
    }
}
internal sealed class IfcUploadHandler : IRevisionProvider {
    private readonly UploadCoordinator coordinator;

    public IfcUploadHandler(UploadCoordinator coordinator) {
        this.coordinator = coordinator;
    }

    public ViewSettings GetRevisionInfo() {
        ViewSettings settings = new ViewSettings();
        settings.SetLeft(500);
        settings.SetWidth(400);
        settings.SetTitle(StringResolver.Resolve(539557919));
        string address = coordinator.GetDescription() + StringResolver.Resolve(539597057);
        // The notes hold a URI made by joining the coordinator's address and a resolved path with
        // a resolved separator.
        settings.SetNotes(new Uri(string.Join(StringResolver.Resolve(539594735), new string[] { address, StringResolver.Resolve(539557895) })).ToString());
        List<ServiceCommandsBase> commands = new List<ServiceCommandsBase>();
        commands.Add(new IFCConfigurationServiceCommands(this));
        // Passing by ref lets the coordinator add to or replace the list; whatever list it leaves
        // is what SetItems receives.
        coordinator.RegisterCommands(ref commands);
        settings.SetItems(commands);
        return settings;
    }

    public void AssignIfcConfiguration(string configuration) {
        // Only the first IFC file is updated, even if several exist.
        PluginWeb_File pluginWeb_File = coordinator.GetUploadController().FindFirstFile(r => r.FileAssetType == DocumentKind.IFC);
        if (pluginWeb_File != null)
        {
            pluginWeb_File.IFCConfiguration = configuration;
            // The later updates run only when the property write succeeds; otherwise control falls
            // through to the error log.
            if (coordinator.SetPropertyValue(pluginWeb_File.NativeFileGuid, (LongKey)(-998L), configuration, false))
            {
                coordinator.UpdateFiles(new List<PluginWeb_File> { pluginWeb_File });
                coordinator.GetUploadController().SelectLayout(configuration);
                coordinator.GetContext().__n47f26af3a39900240ace96e8();
                return;
            }
        }
        // This runs when no IFC file is found or the property write fails; a null file
        // concatenates as an empty name.
        Logger.LogError(StringResolver.Resolve(539557984) + pluginWeb_File?.FileName + StringResolver.Resolve(539557960) + configuration, null);
    }

    /// <summary>
    /// Null and empty strings both return false.
    /// </summary>
    public bool HasValue(string value) => !string.IsNullOrEmpty(value);

    public List<string> GetFileNames() => coordinator.GetValidationReport().Notes().Select((PluginStateData r) => r.Name)
        .ToList();

    public string GetProjectName() => coordinator.GetUploadController().Service.GetModelName();
}
public sealed class ViewSize {
    private LocalUploadInfo options;

    private int width;

    private int height;

    private int depth;

    public LocalUploadInfo Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }
}
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute : Attribute {
    private readonly string key;

    private readonly string value;

    public AssemblyMetadataAttribute([Marker] string key, [Marker] string value) {
        this.key = key;
        this.value = value;
    }

    [Marker]
    public string Key => key;

    [Marker]
    public string Value => value;
}
