/*
 * Builds the web-view options for a file-mapping dialog and then carries out the mapping choices
 * made in it. SetSelectedGuids asks the mapping provider for mapping rows covering the chosen
 * files and stores them in `mappings`. BuildMappingContext later reads that list, so calling it
 * first gives a context with null Files and no sheet-number column. ApplyMappings takes the edited
 * rows and finds which session files changed. It updates the page cache for those files, then
 * sends drawings and models to their static mapping targets and notifies the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class MappingCoordinator : IValueSourceProvider
{
	private readonly UploadControllerBase controller;

	private readonly UploadController uploadController;

	/// <summary>
	/// Stays null until SetSelectedGuids runs. It is replaced, not merged, on each call.
	/// </summary>
	private List<PluginWeb_FileMappingData> mappings;

	private readonly IFileMappingProvider mappingProvider;

	public MappingCoordinator(UploadControllerBase e, UploadController o, IFileMappingProvider x)
	{
		controller = e;
		uploadController = o;
		mappingProvider = x;
	}

	private static readonly DrawingSyncTarget drawingTarget = new DrawingSyncTarget();

	private static readonly ModelSyncTarget modelTarget = new ModelSyncTarget();

	public WebViewOptions GetValueSource()
	{
		WebViewOptions options = new WebViewOptions();
		options.SetTitle(ResourceStringLoader.LookupString(1372553572));
		options.SetWidth(1000);
		options.SetHeight(1200);
		options.SetMinWidth(500);
		options.SetMinHeight(600);
		string text = controller.GetTitle() + ResourceStringLoader.LookupString(1372529356);
		// The URL is the controller title plus a suffix, joined with further resource strings.
		// Uri(string) throws if the joined text is not an absolute URI.
		options.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), text, ResourceStringLoader.LookupString(1372553562))).ToString());
		List<CommandModule> list = new List<CommandModule>();
		list.Add(new FileMappingServiceCommands(this));
		List<CommandModule> config = list;
		options.SetCommands(config);
		// SetCommands runs before this call, so commands the controller adds reach the options
		// only if both refer to the same list.
		controller.AddCommands(ref config);
		return options;
	}

	public void SetSelectedGuids(List<string> e)
	{
		// A null selection becomes an empty set, which BuildUploadState treats as selecting every
		// file.
		HashSet<string> elementIds = new HashSet<string>(e ?? new List<string>());
		UploadState2 fmContext = BuildUploadState(controller, elementIds);
		mappings = mappingProvider.GetFileMappings(fmContext);
	}

	public void SubmitMapping()
	{
		// Options are rebuilt on each submit, so the title, URL and commands reflect the
		// controller's current state.
		WebViewOptions ctxData = GetValueSource();
		IClientSession @object = controller.GetFactory().SendCommands(ctxData);
		controller.GetFactory().Attach(@object);
	}

	public string GetProjectId()
	{
		return uploadController.GetFolderPath();
	}

	public PluginWeb_FileMappingContext BuildMappingContext()
	{
		PluginWeb_FileMappingContext result = new PluginWeb_FileMappingContext
		{
			HasFolderAccess = FeatureFlags.HasFolders()
		};
		List<PluginWeb_FileMappingData> list = mappings;
		// The sheet column shows only if at least one row has a non-empty SheetNumber. Null rows
		// count as having none.
		result.ShowSheetNumberColumn = list != null && list.Any(delegate(PluginWeb_FileMappingData data)
		{
			string sheetNumber = data?.SheetNumber;
			return !string.IsNullOrEmpty(sheetNumber);
		});
		result.Files = mappings;
		return result;
	}

	public List<BoxPropertyDropdown> GetBoxDropdowns(List<string> e, long? o)
	{
		if (EnumHelpers.IsNullOrEmpty(e))
		{
			return new List<BoxPropertyDropdown>();
		}
		// Null and -1 both give empty options. For example, o = 42 calls GetFolderEntries(42),
		// which still returns nothing unless building selection is enabled.
		List<IProjectSettings> options = ((o.HasValue && o != -1L) ? GetFolderEntries(o.Value).Cast<IProjectSettings>().ToList() : new List<IProjectSettings>());
		// Returns one dropdown per input string, in input order, and every dropdown shares the
		// same options list.
		return e.Select((string x) => mappingProvider.CreatePropertyDropdown(controller.GetSession2().GetPageCache(), controller.GetSession2().GetSettingsStore(), x, o, options)).ToList();
	}

	public bool HasAnySheetNumber(List<PluginWeb_FileMappingData> e)
	{
		// Despite the name, this tests whether any row's computed mapping state differs from the
		// enum default. A null or empty list returns true.
		if (!EnumHelpers.IsNullOrEmpty(e))
		{
			return e.Any(delegate(PluginWeb_FileMappingData data)
			{
				return FileMapper2.GetMappingStateFor(data) != default(Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState);
			});
		}
		return true;
	}

	public void ApplyMappings(List<PluginWeb_FileMappingData> e)
	{
		// Overwrites State on the caller's rows before they are compared, so the comparison uses
		// freshly computed states.
		e.ForEach(delegate(PluginWeb_FileMappingData data)
		{
			data.State = FileMapper2.GetMappingStateFor(data);
		});
		// Throws on a duplicate or null NativeFileGuid among the rows.
		Dictionary<string, PluginWeb_FileMappingData> updatedData = e.ToDictionary((PluginWeb_FileMappingData id) => id.NativeFileGuid);
		// ToList runs the IsUnchanged comparison now, against the settings store's old keys,
		// before LoadMappings replaces them. Files that have no row are ignored.
		List<PluginWeb_File> list = controller.GetSession2().AllFiles.Where(delegate(PluginWeb_File file)
		{
			if (updatedData.ContainsKey(file.NativeFileGuid))
			{
				return !IsUnchanged(file, updatedData[file.NativeFileGuid]);
			}
			return false;
		}).ToList();
		controller.GetSession2().GetSettingsStore().LoadMappings(e);
		foreach (PluginWeb_File pluginWeb_File in list)
		{
			PluginWeb_FileMappingData fileUpdate = updatedData[pluginWeb_File.NativeFileGuid];
			UpdatePageReference(pluginWeb_File, fileUpdate);
			// A file that is neither a drawing nor a model still gets its page reference updated
			// and is still included in the notification.
			if (pluginWeb_File.IsDrawing())
			{
				this.ApplyMappingState<ProjectDetails, ProductDetails>(pluginWeb_File, fileUpdate, drawingTarget);
			}
			else if (pluginWeb_File.IsModel())
			{
				// With forceNewConfiguration false, a model in Overwrite state keeps its
				// configuration; only its page cache entry changes.
				this.ApplyMappingState<CadModel2, LayoutRecord>(pluginWeb_File, fileUpdate, modelTarget, forceNewConfiguration: false);
			}
		}
		controller.GetSession2().ApplyPropertyEditability(controller, list);
		controller.NotifyFilesChanged(list);
	}

	/// <summary>
	/// A file counts as unchanged when its state and folder match. For states other than New, its
	/// stored mapped key must also equal the selected key. Example: MappedToExisting, same folder,
	/// stored key "A" and selected "B" gives changed.
	/// </summary>
	private bool IsUnchanged(PluginWeb_File e, PluginWeb_FileMappingData o)
	{
		if (e.FileMappingState != o.State)
		{
			return false;
		}
		// object.Equals treats two nulls as equal, so a file without BoxData matches a row whose
		// FolderId is null.
		if (!object.Equals(e.BoxData?.FolderId, o.FolderId))
		{
			return false;
		}
		if (o.State == Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New)
		{
			return true;
		}
		return controller.GetSession2().GetSettingsStore().GetMappedKey(e.NativeFileGuid) == o.CalbedexFiles?.SelectedEntry?.Key;
	}

	private void UpdatePageReference(PluginWeb_File e, PluginWeb_FileMappingData o)
	{
		if (o.State == Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.Overwrite)
		{
			// Overwrite needs a selected entry; CalbedexFiles or SelectedEntry being null here
			// throws.
			controller.GetSession2().GetPageCache().AddPage(e.NativeFileGuid, o.CalbedexFiles.SelectedEntry.Key);
		}
		else
		{
			// Every state other than Overwrite removes any cached page for the file.
			controller.GetSession2().GetPageCache().RemovePage(e.NativeFileGuid);
		}
	}

	private void ApplyMappingState<TSourceData, TBimData>(PluginWeb_File e, PluginWeb_FileMappingData o, FileMapper<TSourceData, TBimData> x, bool forceNewConfiguration = true) where TBimData : FileRecord
	{
		// Files are processed in order, so an Unresolved row throws after earlier files and the
		// settings store have already been updated.
		switch (o.State)
		{
		case Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.MappedToExisting:
			MapToExisting(e, o, x);
			break;
		case Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.Overwrite:
			if (forceNewConfiguration)
			{
				ApplyNewConfiguration(e, o, x);
				RestoreFromReference(e);
			}
			break;
		case Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New:
			ApplyNewConfiguration(e, o, x);
			break;
		case Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.AutoMapped:
			// AutoMapped files only get a debug log entry; nothing on the file changes.
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372553521), e.NativeCadName, o.State), null);
			break;
		case Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.Unresolved:
			throw new InvalidOperationException(ResourceStringLoader.LookupString(1372553455) + e.NativeCadName + ResourceStringLoader.LookupString(1372553387));
		default:
			return;
		}
	}

	private void MapToExisting<TSourceData, TBimData>(PluginWeb_File e, PluginWeb_FileMappingData o, FileMapper<TSourceData, TBimData> x) where TBimData : FileRecord
	{
		BoxRevision boxRevision = mappingProvider.ConvertMapping(o);
		// The cast goes through object, so an InvalidCastException results if the provider is not
		// of this target's TBimData type.
		x.FillFromItem(e, (TBimData)(object)boxRevision.GetProvider());
		if (!FeatureFlags.IsFacilityProject())
		{
			// Facility projects take only the item data, not the source data.
			x.FillFromSource(e, boxRevision.GetContext(), controller.GetSession2().GetFolderTree(), null);
		}
		e.FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.MappedToExisting;
	}

	private void ApplyNewConfiguration<TSourceData, TBimData>(PluginWeb_File e, PluginWeb_FileMappingData o, FileMapper<TSourceData, TBimData> x) where TBimData : FileRecord
	{
		bool flag = FeatureFlags.HasFolders();
		// Initialization is skipped only when both the file and the row are already New. This
		// stops a repeated New from resetting a file that was already set up as new.
		if (e.FileMappingState != Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New || o.State != Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New)
		{
			x.InitializeNewFile(e, controller.GetSession2().GetFolderTree(), flag);
		}
		if (flag)
		{
			ApplyFolder(e, o);
		}
		// For Overwrite this records Overwrite, even though the file was just initialized as new.
		e.FileMappingState = o.State;
	}

	private void RestoreFromReference(PluginWeb_File e)
	{
		// Reads the page that UpdatePageReference added earlier in the ApplyMappings loop for this
		// Overwrite file.
		BoxPropertyValue entry = controller.GetSession2().GetPageCache().GetEntry(e.NativeFileGuid);
		if (entry == null)
		{
			Logger.LogWarning(ResourceStringLoader.LookupString(1372553333) + e.NativeCadName, null);
			return;
		}
		long? num = entry.GetBuildingModelId();
		// The model id is replaced only when the entry has one. The external ids and version are
		// copied even when they are null.
		if (num.HasValue)
		{
			e.BuildingModelId = (EntityId)num.Value;
		}
		e.DrawingExternalId = entry.GetDrawingExternalId();
		e.BuildingModelExternalId = entry.GetBuildingModelExternalId();
		e.BoxData.Version = entry.GetVersion();
	}

	private void ApplyFolder(PluginWeb_File e, PluginWeb_FileMappingData o)
	{
		e.BoxData.FolderId = o.FolderId;
		e.BoxData.Path = o.FolderPath;
		// The property with id -996, when the file has it, is kept in step with the folder path.
		PluginWeb_Property property = e.GetPropertyIfExists((EntityId)(-996L));
		if (property != null)
		{
			property.TextValue = o.FolderPath;
		}
	}

	private List<BoxPropertyValue> GetFolderEntries(long e)
	{
		if (!FeatureFlags.UsesBuildingSelection())
		{
			return new List<BoxPropertyValue>();
		}
		List<BoxPropertyValue> list = controller.GetFolderDetails(e) ?? new List<BoxPropertyValue>();
		// Fetched entries are also indexed into the page cache when one exists.
		controller.GetSession2().GetPageCache()?.IndexEntries(list);
		return list;
	}

	private UploadState2 BuildUploadState(UploadControllerBase e, HashSet<string> o)
	{
		bool selectAll = EnumHelpers.IsNullOrEmpty(o);
		List<CadModel2> models = e.GetUploadModel().GetRecords().Where((CadModel2 model) => selectAll || o.Contains(model.Guid)).ToList();
		List<ProjectDetails> drawings = e.GetUploadModel().GetRows().Where((ProjectDetails drawing) => selectAll || o.Contains(drawing.Guid)).ToList();
		List<PluginWeb_File> list = e.GetSession2().AllFiles.Where((PluginWeb_File file) => selectAll || o.Contains(file.NativeFileGuid)).ToList();
		// Throws if two selected files share a NativeFileGuid.
		Dictionary<string, PluginWeb_BoxData> boxDataByBimElementGUID = list.ToDictionary((PluginWeb_File id) => id.NativeFileGuid, (PluginWeb_File id) => id.BoxData);
		Dictionary<EntityId, List<IProjectSettings>> parentFoldersByFolderId = GetParentFoldersByFolderId(list);
		UploadState2 state = new UploadState2();
		state.SetItemList(models);
		state.SetAuditList(drawings);
		state.SetReviewList(e.GetSession2().GetGroups());
		state.SetChangeList(e.GetSession2().GetElements());
		state.SetCurrentUser(e.GetSession2().GetFolderTree());
		state.SetFolderList(e.GetSession2().GetFolders());
		state.SetSession(e.GetSession2().GetPageCache());
		state.SetWorkspace(e.GetSession2().GetSettingsStore());
		state.SetBoxes(boxDataByBimElementGUID);
		state.SetBoxLinks(parentFoldersByFolderId);
		return state;
	}

	private Dictionary<EntityId, List<IProjectSettings>> GetParentFoldersByFolderId(IEnumerable<PluginWeb_File> e)
	{
		Dictionary<EntityId, List<IProjectSettings>> dictionary = new Dictionary<EntityId, List<IProjectSettings>>();
		foreach (PluginWeb_File pluginWeb_File in e)
		{
			PluginWeb_BoxData pluginWeb_BoxData = pluginWeb_File?.BoxData;
			if (pluginWeb_BoxData == null)
			{
				// Null files and files without BoxData are logged and skipped.
				Logger.LogDebug(ResourceStringLoader.LookupString(1372553263) + pluginWeb_File?.NativeCadName + ResourceStringLoader.LookupString(1372554221), null);
				continue;
			}
			EntityId? folderId = pluginWeb_File.BoxData.FolderId;
			if (!folderId.HasValue)
			{
				continue;
			}
			// Each folder is fetched at most once, and -1 is skipped. When building selection is
			// off, the stored list is empty.
			if ((long)folderId.Value != -1 && !dictionary.ContainsKey(folderId.Value))
			{
				List<IProjectSettings> value = GetFolderEntries((long)folderId.Value).Cast<IProjectSettings>().ToList();
				dictionary[folderId.Value] = value;
			}
		}
		return dictionary;
	}
}
