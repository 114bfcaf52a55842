/*
 * Checks whether a building, and outside admin projects one of its models, may be uploaded, and
 * passes it to the upload controller. TryUploadBuilding finds the building and model, runs
 * CanUpload, and on success calls SaveBuilding, which builds a ContentNode for the controller.
 * Admin projects validate only the building. Other projects run ValidateModel, which walks the
 * cached CAD file list and asks for a model revision for each file. API failures are shown as a
 * danger notification, logged, and turned into false, so callers only ever see a yes or no.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class BuildingUploadBase<TItem> : IRevisionProvider
{
    /// <summary>
    /// Left to derived classes; nothing in this base class calls it.
    /// </summary>
    public abstract ViewSettings GetRevisionInfo();

    private readonly UploadCoordinator coordinator;

    private UploadController uploadController;

    /// <summary>
    /// Fetched from the query service in the constructor. ValidateModel fetches it again only when
    /// it is null, and HasMatchingFile reads it as it is.
    /// </summary>
    private List<CadFile> cadFiles;

    public abstract List<TItem> GetItems();

    protected BuildingUploadBase(UploadCoordinator coordinator, UploadController controller)
    {
        this.coordinator = coordinator;
        uploadController = controller;
        cadFiles = this.coordinator.GetQueryService().cyp();
    }

    /// <summary>
    /// Writes back to the model as well as to the node: a blank ExternalId gets a new GUID, and a
    /// placeholder file name is replaced with the first document's name. Only then are the model id
    /// and external id copied into the node.
    /// </summary>
    public void SaveBuilding(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model)
    {
        ContentNode node = new ContentNode();
        node.tir = building.BuildingBaseId;
        node.tis = building.BuildingId;
        if (!SessionManager.IsAdminProject())
        {
            string externalId = model.ExternalId;
            string resolvedExternalId;
            if (!string.IsNullOrWhiteSpace(externalId))
            {
                resolvedExternalId = externalId;
            }
            else
            {
                Guid newId = Guid.NewGuid();
                resolvedExternalId = newId.ToString();
            }
            model.ExternalId = resolvedExternalId;
            // A model from CreateInitialModel still has its placeholder name at this point, so it
            // is swapped for the real document name before the upload starts.
            if (model.FileName.Equals(StringResolver.Resolve(539565154)))
            {
                model.FileName = GetFirstDocumentName();
            }
            node.tit = model.Id;
            node.tiu = model.ExternalId;
        }
        else
        {
            // Admin projects carry no model, so the node gets id zero and an empty external id.
            node.tit = 0;
            node.tiu = string.Empty;
        }
        uploadController.Initialize(node, building.Name, model.IsInitialUpload);
    }

    /// <summary>
    /// Returns true only when a building is found, a model is found (outside admin projects) and
    /// CanUpload passes; SaveBuilding runs only in that case. Any exception is turned into false.
    /// </summary>
    public bool TryUploadBuilding()
    {
        try
        {
            int modelId;
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building = GetMatchingCalbedexBuilding(out modelId);
            if (building == null)
            {
                return false;
            }
            // Admin projects get an empty model. CanUpload ignores it there, and SaveBuilding
            // writes fixed ids in its place.
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model = SessionManager.IsAdminProject() ? new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel() : FindBuildingModel(building.BuildingId, modelId);
            if (model == null && !SessionManager.IsAdminProject())
            {
                return false;
            }
            bool canUpload = CanUpload(building, model);
            if (canUpload)
            {
                SaveBuilding(building, model);
            }
            return canUpload;
        }
        catch (XmlApiClient.UnexpectedResponseException ex)
        {
            coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
            Logger.LogError(StringResolver.Resolve(539565137), ex);
            return false;
        }
        catch (XmlApiClient.ApiTimeoutException ex)
        {
            coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
            Logger.LogError(StringResolver.Resolve(539562892), ex);
            return false;
        }
        catch (XmlApiClient.ApiRequestException ex)
        {
            coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
            Logger.LogError(StringResolver.Resolve(539562956), ex);
            return false;
        }
        catch (Exception ex)
        {
            coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
            Logger.LogError(StringResolver.Resolve(539562763), ex);
            return false;
        }
    }

    /// <summary>
    /// Returns null when settings are missing or the page size or column count is zero. Otherwise
    /// it takes the first entry whose major number equals the page size and whose name equals the
    /// title. Example: page size 12 and title "North" match an entry with major 12 and name
    /// "North", giving BuildingId 12 and BuildingBaseId set to that entry's minor number.
    /// </summary>
    private Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building ResolveBuilding(ReportSettings settings, List<Metadata2> buildings)
    {
        if (settings == null || settings.GetPageSize() == 0 || settings.GetColumns() == 0)
        {
            return null;
        }
        Metadata2 match = buildings.Find((Metadata2 entry) => entry.GetMajor() == settings.GetPageSize() && entry.Name.Equals(settings.GetTitle()));
        if (match == null)
        {
            Logger.LogWarning(string.Format(StringResolver.Resolve(539562647), settings.GetPageSize(), settings.GetTitle()));
            return null;
        }
        return new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building
        {
            BuildingBaseId = match.GetMinor(),
            BuildingId = match.GetMajor(),
            Name = match.Name,
            IconUrl = (string.IsNullOrEmpty(match.GetLabel()) ? string.Empty : (match.GetLabel() + StringResolver.Resolve(539562716)))
        };
    }

    /// <summary>
    /// A building id that is zero or negative returns an empty list and logs a warning. Otherwise
    /// the building's entries are mapped to models and their names normalized. If no model carries
    /// the first document's name, a placeholder is added: stored names "a" and "b" with document
    /// "c" give three models, the third with IsInitialUpload set.
    /// </summary>
    public List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel> LoadModels(int buildingId)
    {
        if (buildingId <= 0)
        {
            Logger.LogWarning(string.Format(StringResolver.Resolve(539562509), buildingId));
            return new List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel>();
        }

        List<ViewExportSettings> entries;
        try
        {
            entries = coordinator.GetUiState().GetActiveDocument().GetClashTests(buildingId)
                .Cast<ViewExportSettings>()
                .ToList();
        }
        catch (XmlApiClient.UnexpectedResponseException ex)
        {
            coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
            Logger.LogError(StringResolver.Resolve(539562573), ex);
            return new List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel>();
        }
        // BuildingId becomes 0 when the optional number is absent, and MainNativeFileGuid stays
        // null when the entry has no layout.
        List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel> models = entries.Select((ViewExportSettings entry) => new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel
        {
            Id = entry.GetNumber(),
            BuildingId = (entry.GetOptionalNumber() ?? 0),
            MainNativeFileGuid = entry.GetLayout()?.GetTitle(),
            ExternalId = entry.GetNote(),
            FileName = entry.FileName
        }).ToList();
        // Names are normalized first, so a stored name with a trailing suffix can still equal the
        // document name in the ordinal comparison below.
        EnsureFileNames(models);
        string fileName = GetFirstDocumentName();
        if (models.Exists((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel existing) => existing.FileName == fileName))
        {
            return models;
        }
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel item = CreateInitialModel();
        models.Add(item);
        return models;
    }

    public bool CanUpload(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model)
    {
        if (SessionManager.IsAdminProject())
        {
            return ValidateBuilding(building);
        }
        return ValidateModel(building, model);
    }

    /// <summary>
    /// Each CAD file must pass every check in turn; the first failure returns false. An empty file
    /// list returns true without any remote call. For each file, the revision request comes before
    /// the local model validation, so the validator runs once per file on the same model.
    /// </summary>
    public bool ValidateModel(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model)
    {
        cadFiles = cadFiles ?? coordinator.GetQueryService().cyp();
        string mainFileGuid = model.MainNativeFileGuid;
        IProjectService projectService = coordinator.GetUiState().GetActiveDocument();
        ProjectState state = coordinator.GetViewState();
        int? projectId = state?.tin;
        foreach (CadFile file in cadFiles)
        {
            // A model already bound to a main file must match each CAD file's GUID. With GUID G
            // and files [G, H], the first file passes and the second shows the mismatch box. A
            // blank GUID skips this check.
            if (!string.IsNullOrWhiteSpace(mainFileGuid) && mainFileGuid != file.Guid)
            {
                ShowFileMismatchMessage();
                return false;
            }
            // Without a project id in the view state no revision can be requested, so the method
            // returns false without showing a message.
            if (!projectId.HasValue)
            {
                return false;
            }
            PluginMetadataView revision;
            try
            {
                revision = projectService.CreateModelRevision(projectId.Value, building.BuildingId, model.Id, file.Guid, file.tew);
            }
            catch (XmlApiClient.UnexpectedResponseException ex)
            {
                coordinator.GetNotifier().ShowWithKind(Notifier.NotificationKind.danger);
                Logger.LogError(StringResolver.Resolve(539562404), ex);
                return false;
            }
            PluginWebBuildingModelValidator validator = new PluginWebBuildingModelValidator();
            if (!validator.ValidateAndReport(model, MessageBoxPreset.Affirmative).IsValid)
            {
                return false;
            }
            // A revision that reports a conflict goes ahead only if the user confirms it;
            // declining returns false for the whole model.
            if (revision.HasConflict() && !ConfirmWarning(revision))
            {
                return false;
            }
        }
        return true;
    }

    public bool ValidateBuilding(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building)
    {
        return new BuildingValidator().ValidateAndReport(building, MessageBoxPreset.Affirmative).IsValid;
    }

    /// <summary>
    /// Changes the revision's own title and message by text replacement before showing them
    /// translated. Only the tdb outcome counts as consent, so a null outcome or any other outcome
    /// means decline.
    /// </summary>
    private bool ConfirmWarning(PluginMetadataView revision)
    {
        revision.Title = revision.Title.Replace(StringResolver.Resolve(539593483), StringResolver.Resolve(539613461));
        revision.SetMessage(revision.GetMessage().Replace(StringResolver.Resolve(539593483), StringResolver.Resolve(539613461)));
        TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxOutcome? value = StoreGateway.QueryStatus(StringResolver.Resolve(539601248), Localizer.Translate(revision.Title), Localizer.Translate(revision.GetMessage()));
        return value == TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxOutcome.tdb;
    }

    /// <summary>
    /// The deferred box shows the two rendered catalog entries with a single translated button. Its
    /// callback is empty, so closing the box triggers nothing further.
    /// </summary>
    private void ShowFileMismatchMessage()
    {
        StoreGateway.ShowMessageDeferred(tc_gbc(), tc_gbb(), TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons.tdk, delegate
        {
        }, new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonDefinition[]
        {
            new TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtonDefinition
            {
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539602488)),
                ButtonKind = TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxButtons2.tdh
            }
        });
    }

    private static string tc_gbc()
    {
        return ErrorCatalog.gbc.Render();
    }

    private static string tc_gbb()
    {
        return ErrorCatalog.gbb.Render();
    }

    /// <summary>
    /// The placeholder file name marks this model for SaveBuilding, which replaces it with the
    /// first document's name.
    /// </summary>
    protected Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel CreateInitialModel()
    {
        return new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel
        {
            FileName = StringResolver.Resolve(539565154),
            IsInitialUpload = true
        };
    }

    /// <summary>
    /// Missing or empty names get the fallback name before suffix stripping, so StripFileSuffix
    /// never receives a null FileName.
    /// </summary>
    protected void EnsureFileNames(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel> models)
    {
        foreach (Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel item in models)
        {
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model = item;
            if (string.IsNullOrEmpty(model.FileName))
            {
                model.FileName = StringResolver.Resolve(539562472);
            }
            StripFileSuffix(model);
        }
    }

    /// <summary>
    /// Cuts the name at the first occurrence of the marker and drops the marker and everything
    /// after it. For example, "plan" + marker + "rest" becomes "plan", and a name without the
    /// marker is left unchanged.
    /// </summary>
    protected static void StripFileSuffix(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model)
    {
        string text = StringResolver.Resolve(539609112);
        if (model.FileName.Contains(text))
        {
            model.FileName = model.FileName.Substring(0, model.FileName.IndexOf(text));
        }
    }

    /// <summary>
    /// Compares each CAD file's tew with the model's file name, ignoring case under the invariant
    /// culture. A null model or a null name yields false, because Equals with null does not match.
    /// </summary>
    private bool HasMatchingFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BuildingModel model)
    {
        return cadFiles.Exists((CadFile file) => file.tew.Equals(model?.FileName, StringComparison.InvariantCultureIgnoreCase));
    }
}
