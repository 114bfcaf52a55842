/*
 * Picks the server-side building and model that the current export should go to, checks that it
 * may be uploaded, and hands the chosen ids to the upload session. TryUploadBuilding drives the
 * flow: GetMatchingCalbedexBuilding finds the building and any saved model sequence,
 * FindBuildingModel picks a model from GetBuildingModels, NeedsUpload validates, and SyncBuilding
 * initializes the UploadSession. When PluginSession reports the selection as locked, the model
 * lookup is skipped and only the building is validated. The export folder's file list is read in
 * the constructor and cached in _guidsInExportFolder, which GetFirstDocumentName,
 * ValidateModelUpload and HasMatchingExportFile share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal abstract class BuildingUploadBase<ExportFilesCollectorType> : IModelSource {
  readonly AppContext _ctx;
  private UploadSession _uploadSession;
  /// <summary>
  /// Export folder entries read at construction and refilled if null. The first entry supplies the
  /// document name used when naming models.
  /// </summary>
  private List<CadFileSource> _guidsInExportFolder;

  protected BuildingUploadBase(AppContext ctx, UploadSession uploadSession) {
    _ctx = ctx;
    _uploadSession = uploadSession;
    _guidsInExportFolder = _ctx.GetIntegration().GetFileGuids();
  }

  public abstract CommandDefinition GetModelTree();
  public abstract List<ExportFilesCollectorType> GetTargetBuildings();

  /// <summary>
  /// Builds the ids for the upload session. With the selection unlocked, a missing ExternalId is
  /// generated and written back onto uploadFile, and a model still carrying the initial-model file
  /// name is renamed to the first exported document. With the selection locked, model id 0 and an
  /// empty external id are sent instead.
  /// </summary>
  public void SyncBuilding(PluginWeb_Building building, PluginWeb_BuildingModel uploadFile) {
    var buildingIds = new BuildingIds {
      BuildingBaseId = building.BuildingBaseId,
      BuildingId = building.BuildingId
    };

    if (!PluginSession.IsSelectionLocked()) {
      if (string.IsNullOrWhiteSpace(uploadFile.ExternalId)) {
        uploadFile.ExternalId = Guid.NewGuid().ToString();
      }

      // This is the same resolved string that CreateInitialModel assigns, so a model created
      // locally by GetBuildingModels takes the export's document name here.
      if (uploadFile.FileName.Equals(StringResolver.ResolveString(-1736892303))) {
        uploadFile.FileName = this.GetFirstDocumentName();
      }

      buildingIds.ModelId = uploadFile.Id;
      buildingIds.ExternalId = uploadFile.ExternalId;
    } else {
      buildingIds.ModelId = 0;
      buildingIds.ExternalId = string.Empty;
    }

    _uploadSession.Initialize(buildingIds, building.Name, uploadFile.IsInitialUpload);
  }

  /// <summary>
  /// Returns true only when a building was matched, a model was found (or the selection is locked)
  /// and NeedsUpload passed; in that case SyncBuilding initializes the session. Any exception is
  /// logged with a message chosen by its type, sets the upload window's progress to danger, and
  /// yields false.
  /// </summary>
  public bool TryUploadBuilding() {
    try {
      int modelId;
      var building = GetMatchingCalbedexBuilding(out modelId);
      if (building == null) {
        return false;
      }

      // With the selection locked, an empty model is used; SyncBuilding then sends model id 0, and
      // NeedsUpload checks only the building.
      var buildingModel = PluginSession.IsSelectionLocked()
          ? new PluginWeb_BuildingModel()
          : FindBuildingModel(building.BuildingId, modelId);

      if (buildingModel == null && !PluginSession.IsSelectionLocked()) {
        return false;
      }
      // True here means validation passed; nothing has been uploaded yet.
      var uploadSuccessful = this.NeedsUpload(building, buildingModel);

      if (uploadSuccessful) {
        SyncBuilding(building, buildingModel);
      }
      return uploadSuccessful;
    } catch (ApiClientBase.ServiceException ex) {
      _ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
      Logger.LogThrowable(StringResolver.ResolveString(-1736892350), ex);
      return false;
    } catch (ApiClientBase.NetworkException ex) {
      _ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
      Logger.LogThrowable(StringResolver.ResolveString(-1736888417), ex);
      return false;
    } catch (ApiClientBase.AccessException ex) {
      _ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
      Logger.LogThrowable(StringResolver.ResolveString(-1736888353), ex);
      return false;
    } catch (Exception ex) {
      _ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
      Logger.LogThrowable(StringResolver.ResolveString(-1736888552), ex);
      return false;
    }
  }

  /// <summary>
  /// Resolves the target building among the integrated project's spaces, using project id 0 when no
  /// project is integrated. A single space is taken as is. With several spaces, the locked path
  /// looks them up by the first export folder GUID and needs exactly one hit, while the unlocked
  /// path matches the saved building state for that GUID and document name. modelId is set only on
  /// a saved-state match; otherwise it stays 0.
  /// </summary>
  private PluginWeb_Building GetMatchingCalbedexBuilding(out int modelId) {
    modelId = 0;

    var projectRepository = _ctx.GetCalbedexApi().GetProjectRepository();
    var integratedProject = _ctx.GetIntegratedProject();
    var integratedProjectId = integratedProject == null ? 0 : integratedProject.Id;

    Logger.LogMessage(StringResolver.ResolveString(-1736888489) + _ctx.GetIntegratedProject()?.Name + StringResolver.ResolveString(-1736859071), null);

    // Read fresh here rather than taken from _guidsInExportFolder. Only the first entry is used,
    // and both values are null when the list is empty.
    var filesInExportFolder = _ctx.GetIntegration().GetFileGuids();
    string folderGuidForUpload = filesInExportFolder.FirstOrDefault()?.Guid;
    string documentNameForUpload = filesInExportFolder.FirstOrDefault()?.DocumentName;

    var buildings = projectRepository.GetSpaces(integratedProjectId);

    // No spaces, or a null result, means no building, so TryUploadBuilding returns false.
    if (buildings == null || buildings.Count <= 0) {
      return null;
    }

    PluginWeb_Building matchingBuilding;
    if (buildings.Count == 1) {
      matchingBuilding = PluginWeb_Building.From(buildings[0]);
    } else if (PluginSession.IsSelectionLocked()) {
      var buildingFilteredByProject = projectRepository.GetSpacesByName(integratedProjectId, folderGuidForUpload);
      matchingBuilding = buildingFilteredByProject.Count == 1 ? PluginWeb_Building.From(buildingFilteredByProject.First()) : null;
    } else {
      var savedBuilding = projectRepository.GetSavedBuilding(integratedProjectId, folderGuidForUpload, documentNameForUpload, 0);
      matchingBuilding = this.returnBuildingIdFromSaveState(savedBuilding, buildings);
      if (matchingBuilding != null) {
        // The saved sequence becomes the model id that FindBuildingModel must match exactly.
        modelId = savedBuilding.GetSequence();
      }
    }
    return matchingBuilding;
  }

  /// <summary>
  /// Saved state is accepted only when its revision and sequence are both nonzero. A space matches
  /// when its ordinal equals the saved revision and its name equals the saved title; for example,
  /// revision 7 with title "A" matches the space with ordinal 7 named "A". Level maps to
  /// BuildingBaseId and ordinal to BuildingId, and IconUrl gets a resolved suffix appended unless
  /// the description is empty.
  /// </summary>
  private PluginWeb_Building returnBuildingIdFromSaveState(DocumentInfo savedBuilding, List<DropdownEntryModel> buildings) {
    if (savedBuilding == null || savedBuilding.GetRevision() == 0 || savedBuilding.GetSequence() == 0) {
      return null;
    }

    var matchingBuilding = buildings.Find(i => i.GetOrdinal() == savedBuilding.GetRevision() &&
                           i.Name.Equals(savedBuilding.GetTitle()));

    if (matchingBuilding == null) {
      Logger.LogWarning(string.Format(StringResolver.ResolveString(-1736888700), savedBuilding.GetRevision(), savedBuilding.GetTitle()), null);
      return null;
    } else {

      return new PluginWeb_Building {
        BuildingBaseId = matchingBuilding.GetLevel(),
        BuildingId = matchingBuilding.GetOrdinal(),
        Name = matchingBuilding.Name,
        IconUrl = string.IsNullOrEmpty(matchingBuilding.GetDescription()) ? string.Empty : matchingBuilding.GetDescription() + StringResolver.ResolveString(-1736888625),
      };

    }
  }

  /// <summary>
  /// With a saved modelId greater than 0, only that exact id is accepted; otherwise it logs a
  /// warning and returns null. With modelId 0, the sole model is returned only when exactly one
  /// exists and it has the initial-model file name. Because GetBuildingModels appends an initial
  /// model when no name matches, a building with no server models yields that new initial model,
  /// while one existing model plus the appended one gives null.
  /// </summary>
  public PluginWeb_BuildingModel FindBuildingModel(int buildingId, int modelId) {
    var buildingModels = GetBuildingModels(buildingId);

    if (modelId > 0) {
      var matchingModel = buildingModels.Find(m => m.Id == modelId);
      if (matchingModel == null) {
        Logger.LogWarning(string.Format(StringResolver.ResolveString(-1736888610), modelId, buildingId), null);
        return null;
      }
      return matchingModel;
    }

    if (buildingModels.Count() == 1) {
      if (buildingModels.FirstOrDefault()?.FileName == StringResolver.ResolveString(-1736892303)) {
        return buildingModels.FirstOrDefault();
      }
    }
    return null;
  }

  /// <summary>
  /// Non-positive ids or a service error give an empty list. Otherwise server records are mapped
  /// and their names normalized, and an initial model is appended unless some model's name already
  /// equals the first exported document name. Example: server models A and B with export document C
  /// return A, B and the initial model.
  /// </summary>
  public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId) {
    if (buildingId <= 0) {
      Logger.LogWarning(string.Format(StringResolver.ResolveString(-1736888802), buildingId), null);
      return new List<PluginWeb_BuildingModel>();
    }

    List<ModelRecord> buildingStructure;
    try {
      // Only ServiceException is caught here; other failures, including a failed cast, propagate
      // to the caller.
      buildingStructure = _ctx.GetCalbedexApi().GetProjectRepository().GetAllValues(buildingId).Cast<ModelRecord>().ToList();
    } catch (ApiClientBase.ServiceException ex) {
      _ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
      Logger.LogThrowable(StringResolver.ResolveString(-1736888738), ex);
      return new List<PluginWeb_BuildingModel>();
    }

    var buildingModels = buildingStructure.Select((model) => new PluginWeb_BuildingModel {
      Id = model.GetId(),
      BuildingId = model.GetBuildingId() ?? 0,
      MainNativeFileGuid = model.GetMainNativeFile()?.GetGuid(),
      ExternalId = model.GetExternalId(),
      FileName = model.FileName
    }).ToList();

    // Names are normalized before the comparison below, so a server name that differs from the
    // document name only by the stripped suffix still counts as a match.
    this.NormalizeFileNames(buildingModels);

    var documentName = this.GetFirstDocumentName();
    if (buildingModels.Exists(m => m.FileName == documentName)) {
      return buildingModels;
    }

    var fileNameModel = this.CreateInitialModel();
    buildingModels.Add(fileNameModel);
    return buildingModels;
  }

  /// <summary>
  /// The locked selection validates only the building; otherwise the model is checked against every
  /// exported file.
  /// </summary>
  public bool NeedsUpload(PluginWeb_Building buildingBase, PluginWeb_BuildingModel buildingModel) {
    if (PluginSession.IsSelectionLocked()) {
      return IsBuildingValid(buildingBase);
    } else {
      return ValidateModelUpload(buildingBase, buildingModel);
    }
  }

  /// <summary>
  /// Checks each exported file and returns false at the first failure; an empty export list returns
  /// true. A model with a main native file GUID must match every exported file's GUID, so two
  /// exported files with different GUIDs always trigger the mismatch dialog. Each file also needs a
  /// project id, a successful GetCounts call, a passing ModelValidator result and, when GetCounts
  /// reports a conflict, the user's confirmation.
  /// </summary>
  public bool ValidateModelUpload(PluginWeb_Building buildingBase, PluginWeb_BuildingModel buildingModel) {
    this._guidsInExportFolder = this._guidsInExportFolder ?? this._ctx.GetIntegration().GetFileGuids();

    var mainNwcOrIfcGuid = buildingModel.MainNativeFileGuid;

    var projectRepository = this._ctx.GetCalbedexApi().GetProjectRepository();
    int? projectId = this._ctx.GetIntegratedProject()?.Id;

    foreach (var exportedFile in this._guidsInExportFolder) {
      // An empty or whitespace GUID on the model skips this check, so models without a main native
      // file pass.
      if (!string.IsNullOrWhiteSpace(mainNwcOrIfcGuid) && mainNwcOrIfcGuid != exportedFile.Guid) {
        ShowServerIdMismatchWarning();
        return false;
      }

      if (!projectId.HasValue) {
        return false;
      }

      ConflictInfo conflict;

      try {
        conflict = projectRepository.GetCounts(
            projectId.Value,
            buildingBase.BuildingId,
            buildingModel.Id,
            exportedFile.Guid,
            exportedFile.DocumentName
        );
      } catch (ApiClientBase.ServiceException ex) {
        this._ctx.GetUploadWindow().changeProgressUIStatus(ProgressIndicator.NotificationType.danger);
        Logger.LogThrowable(StringResolver.ResolveString(-1736888905), ex);
        return false;
      }

      ModelValidator modelValidator = new ModelValidator();

      if (false == modelValidator.validate(buildingModel, ErrorCodes.FolderWithDefaultIdExists).IsValid) {
        return false;
      }

      if (conflict.HasConflict() && !ConfirmConflict(conflict)) {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Passes or fails solely on the BuildingValidator result.
  /// </summary>
  public bool IsBuildingValid(PluginWeb_Building buildingBase) {
    BuildingValidator buildingValidator = new BuildingValidator();

    if (buildingValidator.validate(buildingBase, ErrorCodes.FolderWithDefaultIdExists).IsValid == false) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Prefers models whose file name equals an exported document name, ignoring case, and falls back
  /// to models with the initial-model name. Returns the first in list order, or null when neither
  /// finds any.
  /// </summary>
  public PluginWeb_BuildingModel FindPrimaryModel(List<PluginWeb_BuildingModel> buildingModels) {
    var matchingModels = buildingModels.FindAll(HasMatchingExportFile);

    if (matchingModels.Count < 1) {
      matchingModels = buildingModels.FindAll(m => m.FileName.Equals(StringResolver.ResolveString(-1736892303)));
    }

    if (matchingModels.Count <= 0) {
      return null;
    }
    return matchingModels.FirstOrDefault();
  }

  /// <summary>
  /// Mutates the passed conflict by replacing one resolved string with another in both title and
  /// message, then asks the user. Only an explicit Confirm returns true, so a null choice counts as
  /// declining.
  /// </summary>
  private bool ConfirmConflict(ConflictInfo conflict) {
    conflict.Title = conflict.Title.Replace(StringResolver.ResolveString(-1736853736), StringResolver.ResolveString(-1736841978));
    conflict.SetMessage(conflict.GetMessage().Replace(StringResolver.ResolveString(-1736853736), StringResolver.ResolveString(-1736841978)));

    MessageBoxChoice? choice = MessageBoxService.PromptChoice(
        StringResolver.ResolveString(-1736862349),
        Localizer.Translate(conflict.Title),
        Localizer.Translate(conflict.GetMessage()));

    return choice == MessageBoxChoice.Confirm;
  }

  /// <summary>
  /// Purely informational: the single OK button runs an empty callback, and the caller returns
  /// false regardless of the user's input.
  /// </summary>
  private void ShowServerIdMismatchWarning() {
    var okButton = new MessageBoxButtonBinding {
      Label = Localizer.Translate(StringResolver.ResolveString(-1736863189)),
      Kind = MessageBoxButtonType.Primary
    };

    MessageBoxService.ShowConfirmation(
        Messages.ServerIdMismatchTitle.GetText(),
        Messages.ServerIdMismatchText.GetText(),
        MessageBoxIcon.Warning,
        () => { },
        new MessageBoxButtonBinding[] { okButton });
  }

  /// <summary>
  /// Exists only locally. Id keeps its default value, and IsInitialUpload is true, which
  /// SyncBuilding passes on to the session.
  /// </summary>
  protected PluginWeb_BuildingModel CreateInitialModel() {
    return new PluginWeb_BuildingModel {
      FileName = StringResolver.ResolveString(-1736892303),
      IsInitialUpload = true
    };
  }

  /// <summary>
  /// Fills the cache if it is null, then returns the first entry's DocumentName, or null when the
  /// list is empty.
  /// </summary>
  public string GetFirstDocumentName() {
    this._guidsInExportFolder = this._guidsInExportFolder ?? this._ctx.GetIntegration().GetFileGuids();

    if (this._guidsInExportFolder.FirstOrDefault() == null) {
      return null;
    } else {
      return this._guidsInExportFolder.FirstOrDefault().DocumentName;
    }
  }

  /// <summary>
  /// A null or empty name gets a resolved default before suffix stripping.
  /// </summary>
  protected void NormalizeFileNames(List<PluginWeb_BuildingModel> buildingModels) {
    foreach (var model in buildingModels) {
      if (string.IsNullOrEmpty(model.FileName)) {
        model.FileName = StringResolver.ResolveString(-1736888837);
      }
      StripFileSuffix(model);
    }
  }

  /// <summary>
  /// Cuts the name at the first occurrence of the resolved suffix, dropping it and everything after
  /// it; for example, "Plan" followed by the suffix and then "old" becomes "Plan".
  /// </summary>
  protected static void StripFileSuffix(PluginWeb_BuildingModel model) {
    string suffixToRemove = StringResolver.ResolveString(-1736838133);
    if (model.FileName.Contains(suffixToRemove)) {
      model.FileName = model.FileName.Substring(0, model.FileName.IndexOf(suffixToRemove));
    }
  }

  /// <summary>
  /// The match is case-insensitive and culture-invariant. A null model gives a null name, which
  /// Equals never matches.
  /// </summary>
  private bool HasMatchingExportFile(PluginWeb_BuildingModel model) {
    return this._guidsInExportFolder.Exists(
        file => file.DocumentName.Equals(model?.FileName, StringComparison.InvariantCultureIgnoreCase));
  }
}
