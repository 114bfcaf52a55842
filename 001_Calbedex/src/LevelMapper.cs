/*
 * Backs a level-mapping dialog for an upload: it builds the dialog's view settings, loads level
 * rows by merging the upload controller's groups with the active document's building data,
 * validates the user's choices against the document's level records, and applies them. Applying a
 * row points its group at a new or existing level record, sets its visibility, dirty flag and
 * pending-key membership, then gathers the views and drawings tied to that group and hands them to
 * the coordinator's UpdateFiles. The _sceneData field is filled by LoadLevelData or ValidateLevels
 * and is read again by MapLevels when an existing level is chosen. ReapplyMappings copies stored
 * component state back onto the groups and repeats the file gathering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class LevelMapper : IRevisionProvider
{
	private readonly UploadCoordinator _coordinator;

	private readonly ILevelExporter _levelExporter;

	private SceneData _sceneData;

	/// <summary>
	/// Native file guids that limit which levels get marked mappable; an empty list marks every
	/// level mappable.
	/// </summary>
	private readonly List<string> _fileGuids;

	public LevelMapper(UploadCoordinator coordinator, List<string> fileGuids)
	{
		_coordinator = coordinator;
		_levelExporter = new LevelDataMapper();
		_fileGuids = fileGuids;
	}

	/// <summary>
	/// Sentinel dropdown entry with a null Id whose Key is the hash code of the catalog text;
	/// ApplyLevelSelection recognizes it by comparing Key alone, so both calls must see the same
	/// hash, which string hashing gives within one process.
	/// </summary>
	public static CAD_DropdownEntry NewLevelEntry()
	{
		int key_new = ErrorCatalog.gaz.ToText().GetHashCode();
		return new CAD_DropdownEntry
		{
			DisplayValue = ErrorCatalog.gaz.Render(),
			Key = key_new.ToString(),
			Id = null
		};
	}

	/// <summary>
	/// Second sentinel, built the same way as NewLevelEntry but from a different catalog text, so
	/// the two Keys differ.
	/// </summary>
	public static CAD_DropdownEntry RemoveLevelEntry()
	{
		int key_newEntity = ErrorCatalog.gba.ToText().GetHashCode();
		return new CAD_DropdownEntry
		{
			DisplayValue = ErrorCatalog.gba.Render(),
			Key = key_newEntity.ToString(),
			Id = null
		};
	}

	public ViewSettings GetRevisionInfo()
	{
		ViewSettings settings = new ViewSettings();
		settings.SetTitle(StringResolver.Resolve(539559213));
		settings.SetWidth(550);
		settings.SetLeft(700);
		settings.SetHeight(500);
		settings.SetTop(600);
		// The notes link joins this description-based string with a resolved prefix and suffix;
		// the Uri constructor throws if the joined text is not a well-formed absolute URI.
		string uri = _coordinator.GetDescription() + StringResolver.Resolve(539597057);
		List<PluginCommands> list = new List<PluginCommands>();
		list.Add(new Calbedex.Plugins.Core.Upload.RPC.Commands.LevelMappingServiceCommands(this));
		settings.SetNotes(new Uri(string.Join(StringResolver.Resolve(539594735), uri, StringResolver.Resolve(539559194))).ToString());
		settings.SetItems(list);
		_coordinator.RegisterCommands(ref list);
		return settings;
	}

	public List<PluginWeb_LevelData> LoadLevelData()
	{
		List<ComponentModel2> groups = _coordinator.GetUploadController().Groups;
		// Refreshes _sceneData for the upload source, so later MapLevels lookups see the same
		// level records as the rows built here.
		_sceneData = _coordinator.GetUiState().GetActiveDocument().GetBuildingDetails(_coordinator.GetUploadController().Source.tis, _coordinator.GetUploadController().Source.tit);
		List<PluginWeb_LevelData> levels = _levelExporter.MergeWithRetrievedCalbedexLevels(groups, _sceneData);
		MarkMappableLevels(levels);
		return levels;
	}

	public bool ValidateLevels(List<PluginWeb_LevelData> levels)
	{
		// WriteLevel appends any problem text to this shared builder, so an empty builder after
		// the loop means every row passed; otherwise all problems are shown as one warning with a
		// 10000 duration value and false is returned.
		StringBuilder stringBuilder = new StringBuilder();
		List<KeyValuePair<string, double>> list = new List<KeyValuePair<string, double>>();
		_sceneData = _coordinator.GetUiState().GetActiveDocument().GetBuildingDetails(_coordinator.GetUploadController().Source.tis, _coordinator.GetUploadController().Source.tit);
		List<ProjectSheetInfo> levelRecords = _levelExporter.GetLevelRecords(_sceneData);
		foreach (PluginWeb_LevelData item in levels)
		{
			_levelExporter.WriteLevel(item, levelRecords, list, stringBuilder);
		}
		if (stringBuilder.Length <= 0)
		{
			return true;
		}
		_coordinator.GetNotifier().Notify(stringBuilder.ToString(), Notifier.NotificationKind.warning, 10000);
		return false;
	}

	public void MapLevels(List<PluginWeb_LevelData> levels)
	{
		List<PluginWeb_File> list = new List<PluginWeb_File>();
		foreach (PluginWeb_LevelData item in levels)
		{
			// Each row is matched to its upload group by Guid; the group is updated first and then
			// its files are added to the shared list.
			ComponentModel2 group = _coordinator.GetUploadController().Groups.Find((ComponentModel2 x) => x.Guid == item.Guid);
			ApplyLevelSelection(item, group);
			CollectLevelFiles(group, list);
		}
		// UpdateFiles runs once for all rows together, and only when at least one file was
		// gathered.
		if (CollectionHelpers.HasItems(list))
		{
			FileLogger.Info(string.Format(StringResolver.Resolve(539559168), list.Count));
			_coordinator.UpdateFiles(list);
		}
	}

	private void ApplyLevelSelection(PluginWeb_LevelData level, ComponentModel2 group)
	{
		CAD_DropdownEntry selectedEntry = level.CalbedexLevels.SelectedEntry;
		// The pending key and dirty flag are cleared first so each choice starts from the same
		// state; only the remove choice sets them again.
		_coordinator.GetUploadController().Service.RemovePendingKey(group.Guid);
		group.SetIsDirty(false);
		// Both sentinels build a fresh level record named from the row and tagged with the group
		// Guid as its description; for new the group stays visible, for remove it is hidden,
		// marked dirty and queued as a pending key.
		if (selectedEntry.Key == NewLevelEntry().Key || selectedEntry.Key == RemoveLevelEntry().Key)
		{
			ProjectSheetInfo newLevel = new ProjectSheetInfo();
			newLevel.Name = level.NewLevelName;
			newLevel.Elevation = level.Elevation;
			newLevel.SetDescription(group.Guid);
			newLevel.SetCategory(null);
			newLevel.DefaultDrawingName = null;
			newLevel.SetUserType(Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType.Normal);
			group.tob = newLevel;
			group.SetIsVisible(true);
			if (selectedEntry.Key == RemoveLevelEntry().Key)
			{
				group.SetIsDirty(true);
				group.SetIsVisible(false);
				_coordinator.GetUploadController().Service.AddPendingKey(group.Guid);
			}
		}
		else
		{
			// An existing choice uses the record whose description equals the entry Id; if none
			// matches, group.tob keeps its earlier record, and the group is hidden either way.
			ProjectSheetInfo existingLevel = _levelExporter.GetLevelRecords(_sceneData).Find((ProjectSheetInfo v) => v.GetDescription() == selectedEntry.Id);
			if (existingLevel != null)
			{
				group.tob = existingLevel;
			}
			group.SetIsVisible(false);
		}
	}

	/// <summary>
	/// Adds to the caller's list each cached view or drawing that the handler with
	/// PropertyDefinition -995 accepts for this group. For example, with group.toa = ["a","b"], a
	/// view whose NativeFileGuid is "b" is tried only on the "b" pass, while a drawing is tried
	/// only on the "a" pass.
	/// </summary>
	private void CollectLevelFiles(ComponentModel2 group, List<PluginWeb_File> files)
	{
		List<PluginWeb_File> list = _coordinator.GetUploadController().FileCache.FindAll((PluginWeb_File file) => file.FileAssetType == DocumentKind.View || file.FileAssetType == DocumentKind.Drawing);
		FileUploadHandler handler = _coordinator.GetUploadController().FindCandidate((FileUploadHandler candidate) => candidate.PropertyDefinition() == -995);
		foreach (PluginWeb_File item in list)
		{
			// A view is added for its matching guid in group.toa; a drawing is checked only once,
			// on the first guid.
			foreach (string guid in group.toa)
			{
				// Reset on each pass, so a logged warning reports only the error from that handler
				// call.
				string errorMessage = string.Empty;
				if (item.FileAssetType == DocumentKind.View && item.NativeFileGuid == guid)
				{
					if (handler.TryApplyValue(_coordinator, item, group.Guid, ref errorMessage))
					{
						files.Add(item);
					}
				}
				else if (item.FileAssetType == DocumentKind.Drawing && guid == group.toa.First())
				{
					DrawingFile drawingFile = _coordinator.GetValidationReport().FindElement(item.NativeFileGuid);
					// Drawings that have no validation entries can't be tied to a level and are
					// skipped.
					if (drawingFile?.GetEntries() == null || drawingFile?.GetEntries().Count == 0)
					{
						continue;
					}
					string entryId = CadProgramProperty.GetEntryId(item);
					if (entryId == string.Empty)
					{
						continue;
					}
					// A drawing belongs to the group only if its entry's Description equals the
					// group Guid; a drawing whose entry is not found is skipped.
					if (drawingFile.GetEntries().Find((PluginData pv) => pv.Guid == entryId)?.Description == group.Guid && handler.TryApplyValue(_coordinator, item, group.Guid, ref errorMessage))
					{
						files.Add(item);
					}
				}
				if (!string.IsNullOrEmpty(errorMessage))
				{
					FileLogger.Warn(StringResolver.Resolve(539559247) + item.FileName + StringResolver.Resolve(539559059) + item.NativeFileGuid + StringResolver.Resolve(539559041) + errorMessage);
				}
			}
		}
	}

	/// <summary>
	/// Levels are only ever set to true here, never reset. A view marks the level whose ViewGuids
	/// contain the drawing file's Guid, and a drawing marks the level whose Guid equals its
	/// resolved level code.
	/// </summary>
	private void MarkMappableLevels(List<PluginWeb_LevelData> levels)
	{
		if (!_fileGuids.Any())
		{
			levels.ForEach(delegate(PluginWeb_LevelData level)
			{
				level.IsLevelMappable = true;
			});
			return;
		}
		foreach (PluginWeb_File id in _coordinator.GetUploadController().FileCache.Where((PluginWeb_File file) => _fileGuids.Contains(file.NativeFileGuid)).ToList())
		{
			DrawingFile drawingFile = _coordinator.GetValidationReport().FindElement(id.NativeFileGuid);
			// A file absent from the validation report can't be linked to any level.
			if (drawingFile == null)
			{
				continue;
			}
			PluginWeb_LevelData matchingLevel = null;
			if (id.FileAssetType == DocumentKind.View)
			{
				matchingLevel = levels.Find((PluginWeb_LevelData level) => level.ViewGuids.Exists((string v) => v == drawingFile.Guid));
			}
			if (id.FileAssetType == DocumentKind.Drawing)
			{
				string levelCode = LevelDataMapper.ResolveLevelCode(drawingFile, id);
				matchingLevel = levels.Find((PluginWeb_LevelData level) => level.Guid == levelCode);
			}
			if (matchingLevel != null)
			{
				matchingLevel.IsLevelMappable = true;
			}
		}
	}

	public bool ReapplyMappings()
	{
		// Returns false with no changes when there is no coordinator or no handler with
		// PropertyDefinition -995; stored components whose key matches no group are ignored.
		if (_coordinator?.GetUploadController().FindCandidate((FileUploadHandler candidate) => candidate.PropertyDefinition() == -995) == null)
		{
			return false;
		}
		List<ComponentModel2> groups = _coordinator.GetUploadController().Groups;
		List<PluginWeb_File> list = new List<PluginWeb_File>();
		foreach (KeyValuePair<string, ComponentModel2> item in _coordinator.GetUploadController().Service.components)
		{
			ComponentModel2 group = groups.Find((ComponentModel2 b) => b.Guid == item.Key);
			if (group != null)
			{
				group.SetElevation(item.Value.GetElevation());
				group.tob = item.Value.tob;
				group.SetIsLocked(item.Value.GetIsLocked());
				group.SetIsDirty(item.Value.GetIsDirty());
				group.SetIsVisible(item.Value.GetIsVisible());
				CollectLevelFiles(group, list);
			}
		}
		if (CollectionHelpers.HasItems(list))
		{
			FileLogger.Info(string.Format(StringResolver.Resolve(539559168), list.Count));
			_coordinator.UpdateFiles(list);
		}
		FileLogger.Info(StringResolver.Resolve(539559152));
		return true;
	}
}
