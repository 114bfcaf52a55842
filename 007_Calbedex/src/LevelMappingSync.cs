/*
 * Runs a level-mapping dialog: it opens a web view whose command module calls back into this
 * instance, builds mapping rows from stored linked items and current levels, checks the user's
 * choices, and writes each choice back to its item. levelInfo is shared state that loading and
 * validation refresh and that applying reads, so one of them must run first on the same instance.
 * When an item changes, the level property is reapplied to its views and drawings, and the
 * controller is told which files changed. Syncing from the selection's stored item map updates
 * items the same way.
 */
using Calbedex.Plugins.Core.Client;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.FileWrapper;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

internal sealed partial class LevelMappingSync : IValueSourceProvider
{
	/// <summary>
	/// Provides the sessions, upload model, bridge and window handle that the methods below use.
	/// </summary>
	private readonly UploadControllerBase controller;

	private readonly ILevelMappingBuilder mappingBuilder;

	/// <summary>
	/// Set by LoadLevelMappings or ValidateLevelMappings and read by ApplyLevelSelection; it stays
	/// null until one of them runs.
	/// </summary>
	private LevelMappingItem levelInfo;

	/// <summary>
	/// Native file guids of the files the dialog was opened for; an empty list makes
	/// EnableMappingsForSelectedFiles enable every mapping.
	/// </summary>
	private readonly List<string> fileGuids;

	public LevelMappingSync(UploadControllerBase controller, List<string> fileGuids)
	{
		this.controller = controller;
		mappingBuilder = new LevelMappingService();
		this.fileGuids = fileGuids;
	}

	/// <summary>
	/// The key is the hash code of the display text, so keys built this way match each other inside
	/// one process; string hash codes can differ between runs, so these keys are for in-process
	/// comparison only. A null Id means the entry names no existing level.
	/// </summary>
	public static BoxPropertyDropdownEntry CreateKeepEntry()
	{
		int key = MessageFactory.tfv.ToDisplayText().GetHashCode();
		BoxPropertyDropdownEntry entry = new BoxPropertyDropdownEntry
		{
			DisplayValue = MessageFactory.tfv.ToLocalizedText(),
			Key = key.ToString(),
			Id = null
		};
		return entry;
	}

	/// <summary>
	/// Uses the same key scheme as CreateKeepEntry; ApplyLevelSelection compares the selected key
	/// against a fresh instance of each.
	/// </summary>
	public static BoxPropertyDropdownEntry CreateNewLevelEntry()
	{
		int key = MessageFactory.tfw.ToDisplayText().GetHashCode();
		BoxPropertyDropdownEntry entry = new BoxPropertyDropdownEntry
		{
			DisplayValue = MessageFactory.tfw.ToLocalizedText(),
			Key = key.ToString(),
			Id = null
		};
		return entry;
	}

	/// <summary>
	/// Fixed size 550x700 with a minimum of 500x600, parented to the controller window; the URL
	/// joins the controller title with resource strings and passes through Uri, which throws if the
	/// result does not parse. The command list is set on the options and then handed by ref to
	/// AddCommands.
	/// </summary>
	public WebViewOptions GetValueSource()
	{
		WebViewOptions options = new WebViewOptions();
		options.SetTitle(ResourceStringLoader.LookupString(1372554665));
		options.SetWidth(550);
		options.SetHeight(700);
		options.SetMinWidth(500);
		options.SetMinHeight(600);
		options.SetParentHandle(controller.GetHandle());
		string baseUrl = controller.GetTitle() + ResourceStringLoader.LookupString(1372529356);
		options.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), baseUrl, ResourceStringLoader.LookupString(1372554654))).ToString());
		List<CommandModule> commands = new List<CommandModule> { new LevelMappingServiceCommands(this) };
		options.SetCommands(commands);
		controller.AddCommands(ref commands);
		return options;
	}

	/// <summary>
	/// Compares between Dal models doc list from DB and Revit project to get up-to-date level mapping 
	/// </summary>
	/// <returns> List of PluginWeb_LevelMapping items </returns>
	public List<PluginWeb_LevelMapping> LoadLevelMappings()
	{
		// Stored items are read first; levelInfo is then refreshed, so later Apply calls use these
		// same levels.
		List<LinkedItem> list = GetLevelRecords(controller.GetSession2());
		levelInfo = ReportHelpers.BuildUploadResult(controller.GetSession().GetServiceHub().GetApi(), controller.GetSession2());
		List<PluginWeb_LevelMapping> result = mappingBuilder.BuildMappings(list, levelInfo.GetLevels());
		// Rows start disabled only if the builder makes them so; this step only turns rows on.
		EnableMappingsForSelectedFiles(result);
		return result;
	}

	/// <summary>Validates input settings for the Level mapping dropdown to Dal Box</summary>
	/// <param name="entries">List of level mapping set up from the UI</param>
	/// <returns>True if no issue </returns>
	public bool ValidateLevelMappings(List<PluginWeb_LevelMapping> entries)
	{
		List<KeyValuePair<string, double>> elevations = new List<KeyValuePair<string, double>>();
		// Fetches levels again so the check runs on current data and levelInfo is fresh for
		// applying.
		levelInfo = ReportHelpers.BuildUploadResult(controller.GetSession().GetServiceHub().GetApi(), controller.GetSession2());
		List<TitleBlock> levels = levelInfo.GetLevels();
		StringBuilder report = mappingBuilder.BuildReport(entries, levels, elevations);
		// Any report text fails validation and is shown to the user as a warning.
		if (report.Length > 0)
		{
			controller.GetBridge().Notify(report.ToString(), MessageNotifier.NotificationLevel.warning, 10000);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Update Calbedex Model Object Level references one-by-one
	/// Handle the necessary update from created New Level, Use Existing Level and Distribute All Objects op
	/// </summary>
	/// <param name="allEntries">Level mapping setup from the UI</param>
	public void ApplyLevelMappings(List<PluginWeb_LevelMapping> allEntries)
	{
		// Gathered across all entries so the controller is notified once; the same file can appear
		// more than once when several items or source ids touch it.
		List<PluginWeb_File> dirtyDocs = new List<PluginWeb_File>();
		// Get a full list of CalbedexModelElement from database
		List<LinkedItem> dalModelElement = GetLevelRecords(controller.GetSession2());
		foreach (PluginWeb_LevelMapping pluginWebLevelMapping in allEntries)
		{
			// Copied to a local before the Find lambda captures it.
			PluginWeb_LevelMapping pluginWebLevelMapping2 = pluginWebLevelMapping;
			LinkedItem modelElement = dalModelElement.Find((LinkedItem element) => element.Guid == pluginWebLevelMapping2.Guid);
			// An entry with no stored item is logged and skipped; it does not stop the rest.
			if (modelElement == null)
			{
				Logger.LogDebug(ResourceStringLoader.LookupString(1372554612) + pluginWebLevelMapping2.Guid + ResourceStringLoader.LookupString(1372554561), null);
				continue;
			}
			ApplyLevelSelection(pluginWebLevelMapping2, modelElement);
			CollectAffectedFiles(modelElement, dirtyDocs);
		}

		// No log line or notification is sent when no file changed.
		if (!dirtyDocs.Any())
		{
			return;
		}

		Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372553847), dirtyDocs.Count), null);
		controller.NotifyFilesChanged(dirtyDocs);
	}

	/// <summary>
	/// First clears the item's selection tag and unlocks it. Both the keep choice and the new-level
	/// choice build a TitleBlock coded with the item guid and cache it. Keep leaves the item
	/// enabled and untagged. New-level locks the item, disables it and tags it again. Any other
	/// choice disables the item and points its location at the existing level whose code equals the
	/// entry Id. When no level matches, the location stays as it was.
	/// </summary>
	private void ApplyLevelSelection(PluginWeb_LevelMapping mapping, LinkedItem item)
	{
		BoxPropertyDropdownEntry selectedEntry = mapping.CalbedexLevels.SelectedEntry;
		controller.GetSession2().Selection.RemoveTag(item.Guid);
		item.SetIsLocked(false);
		if (selectedEntry.Key == CreateKeepEntry().Key || selectedEntry.Key == CreateNewLevelEntry().Key)
		{
			TitleBlock titleBlock = new TitleBlock();
			titleBlock.SetName(mapping.NewLevelName);
			titleBlock.SetScale(mapping.Elevation);
			titleBlock.SetCode(item.Guid);
			titleBlock.SetRevision(null);
			titleBlock.SetAuthor(null);
			titleBlock.SetOwner((Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType)1);
			TitleBlock newLevel = titleBlock;
			// The cache key is the item guid, because the code was set to it above.
			LevelMappingService.SetCachedEntry(newLevel.GetCode(), newLevel);
			item.SetIsEnabled(true);
			if (selectedEntry.Key == CreateNewLevelEntry().Key)
			{
				item.SetIsLocked(true);
				item.SetIsEnabled(false);
				controller.GetSession2().Selection.AddTag(item.Guid);
			}
		}
		else
		{
			// Throws if levelInfo was never loaded; the entry Id is compared with level codes.
			TitleBlock existingLevel = levelInfo.GetLevels().Find((TitleBlock obj) => obj.GetCode() == selectedEntry.Id);
			if (existingLevel != null)
			{
				item.SetLocation(existingLevel.GetCode());
			}
			item.SetIsEnabled(false);
		}
	}

	/// <summary>
	/// Goes through each view or drawing and each of the item's source ids, applying the level
	/// property (definition id -995) to the file and recording the file when that succeeds.
	/// Example: a view whose NativeFileGuid equals one uti value is updated on that pass. A drawing
	/// is only checked on the first uti value, so it is tried at most once per item.
	/// </summary>
	private void CollectAffectedFiles(LinkedItem item, List<PluginWeb_File> changedFiles)
	{
		List<PluginWeb_File> allFiles = controller.GetSession2().AllFiles;
		// Files of any other asset type are never touched.
		List<PluginWeb_File> viewsAndDrawings = allFiles.FindAll((PluginWeb_File doc) => doc.FileAssetType == ViewFileType.View || doc.FileAssetType == ViewFileType.Drawing);
		PluginPropertyHandler levelProperty = controller.GetSession2().FindCustomProperty((PluginPropertyHandler property) => (long)property.GetDefinitionId() == -995L);
		foreach (PluginWeb_File file in viewsAndDrawings)
		{
			foreach (string sourceId in item.uti)
			{
				// Reset on each pass, so a warning covers only the error from that pass.
				string error = string.Empty;
				// A view matches one source id directly. A drawing goes to the drawing lookup once,
				// on the first source id.
				if (file.FileAssetType == ViewFileType.View && file.NativeFileGuid == sourceId)
				{
					if (levelProperty.ApplyToFile(controller, file, item.Guid, ref error))
					{
						changedFiles.Add(file);
					}
				}
				else if (file.FileAssetType == ViewFileType.Drawing && sourceId == item.uti.First())
				{
					// A drawing qualifies only when its upload row has entries, it has a non-empty
					// selected entry id, and that entry's mmy equals the item guid.
					ProjectDetails details = controller.GetUploadModel().FindRow(file.NativeFileGuid);
					if (details?.GetEntries() == null || details?.GetEntries().Count == 0)
					{
						continue;
					}
					string fileGuid = CadFilePropertyProvider.GetSelectedEntryId(file);
					if (fileGuid == string.Empty)
					{
						continue;
					}
					if (details.GetEntries().Find((BoxPropertyInfo entry) => entry.Guid == fileGuid)?.mmy == item.Guid && levelProperty.ApplyToFile(controller, file, item.Guid, ref error))
					{
						changedFiles.Add(file);
					}
				}
				if (!string.IsNullOrEmpty(error))
				{
					Logger.LogWarning(string.Concat(new string[]
					{
						ResourceStringLoader.LookupString(1372553942),
						file.FileName,
						ResourceStringLoader.LookupString(1372553874),
						file.NativeFileGuid,
						ResourceStringLoader.LookupString(1372553856),
						error
					}), null);
				}
			}
		}
	}

	/// <summary>
	/// With no selected files, every mapping is enabled. Otherwise only mappings tied to a selected
	/// file are enabled. A view matches when its upload row guid is in a mapping's SourceGuids, and
	/// a drawing matches when its dropdown's level guid equals a mapping's Guid. Files without an
	/// upload row, and files that match nothing, leave the mappings unchanged.
	/// </summary>
	private void EnableMappingsForSelectedFiles(List<PluginWeb_LevelMapping> mappings)
	{
		if (fileGuids.Count == 0)
		{
			mappings.ForEach((PluginWeb_LevelMapping mapping) => mapping.IsEnabled = true);
			return;
		}
		foreach (PluginWeb_File file in controller.GetSession2().AllFiles.Where((PluginWeb_File candidate) => fileGuids.Contains(candidate.NativeFileGuid)).ToList())
		{
			ProjectDetails nativeFile = controller.GetUploadModel().FindRow(file.NativeFileGuid);
			PluginWeb_LevelMapping mapping = null;
			if (nativeFile == null)
			{
				continue;
			}
			if (file.FileAssetType == ViewFileType.View)
			{
				mapping = mappings.Find((PluginWeb_LevelMapping candidate) => candidate.SourceGuids.Exists((string sourceGuid) => sourceGuid == nativeFile.Guid));
			}
			if (file.FileAssetType == ViewFileType.Drawing)
			{
				string levelGuid = ReportHelpers.FindDropdownName(nativeFile, file);
				mapping = mappings.Find((PluginWeb_LevelMapping candidate) => candidate.Guid == levelGuid);
			}
			if (mapping != null)
			{
				mapping.IsEnabled = true;
			}
		}
	}

	/// <summary>
	/// Returns false with no changes when the controller or the level property is missing.
	/// Otherwise, for each Selection.nbz entry whose key matches a stored item guid, it copies
	/// elevation, location, visibility, lock and enabled state onto that item and reapplies the
	/// level property to affected files. Keys with no stored item are skipped. It returns true even
	/// when nothing changed.
	/// </summary>
	public bool SyncLevelsFromDictionary()
	{
		PluginPropertyHandler levelProperty = controller?.GetSession2().FindCustomProperty((PluginPropertyHandler property) => (long)property.GetDefinitionId() == -995L);
		if (levelProperty == null)
		{
			return false;
		}
		List<LinkedItem> items = GetLevelRecords(controller.GetSession2());
		List<PluginWeb_File> changedFiles = new List<PluginWeb_File>();
		foreach (KeyValuePair<string, LinkedItem> entryPair in controller.GetSession2().Selection.nbz)
		{
			LinkedItem item = items.Find((LinkedItem candidate) => candidate.Guid == entryPair.Key);
			if (item != null)
			{
				item.SetElevation(entryPair.Value.GetElevation());
				item.SetLocation(entryPair.Value.GetLocation());
				item.SetIsVisible(entryPair.Value.GetIsVisible());
				item.SetIsLocked(entryPair.Value.GetIsLocked());
				item.SetIsEnabled(entryPair.Value.GetIsEnabled());
				CollectAffectedFiles(item, changedFiles);
			}
		}
		if (changedFiles.Any())
		{
			Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372553847), changedFiles.Count), null);
			controller.NotifyFilesChanged(changedFiles);
		}
		Logger.LogDebug(ResourceStringLoader.LookupString(1372553987), null);
		return true;
	}
}
