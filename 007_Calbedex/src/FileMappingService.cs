/*
 * Gathers upload files from projects and models, and sets a file's mapping state from a validation
 * outcome. CollectFiles hands each non-empty list to cuk or cul together with the shared transfer
 * state. ApplyMapping marks the file AutoMapped, Unresolved or New, and either fills or resets its
 * properties through the mapper.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class FileMappingService
{
    private readonly TransferState _transferState;
    private readonly AssetRuleModel _ruleModel;

    public FileMappingService(TransferState transferState, AssetRuleModel ruleModel)
    {
        _transferState = transferState;
        _ruleModel = ruleModel;
    }

    public List<PluginWeb_File> CollectFiles(List<ProjectDetails> projects, List<CadModel2> models, IItemCollector collector, List<ProductDetails> products, List<LayoutRecord> layouts)
    {
        var files = new List<PluginWeb_File>();
        // An empty list skips its call; project files come before model files in the result.
        if (projects.Count > 0)
        {
            var projectFiles = cuk(projects, collector, _transferState, products);
            files.AddRange(projectFiles);
        }
        if (models.Count > 0)
        {
            var modelFiles = cul(models, collector, _transferState, layouts);
            files.AddRange(modelFiles);
        }
        return files;
    }

    private static IProjectSettings ApplyMapping<TSourceData, TBimData>(PluginWeb_File file, FileMapper<TSourceData, TBimData> mapper, ValidationOutcome<TBimData> outcome, IItemCollector collector, EntityId? entityId) where TBimData : FileRecord
    {
        // Read up front but used only by the reset branches.
        bool resetFlag = FeatureFlags.HasFolders();
        MappingKind kind = outcome.GetContext();
        if (kind == MappingKind.Matched)
        {
            file.FileMappingState = FileMappingState.AutoMapped;
            // FillFromItem runs before FillFromSource, so the source step works on a file already
            // filled from the fallback item.
            mapper.FillFromItem(file, outcome.GetFallback());
            // Settings are resolved and returned only while IsFacilityProject() is false, so a matched file can
            // still yield null. A null collector passes null fields.
            if (!FeatureFlags.IsFacilityProject())
            {
                IProjectSettings settings = PluginMatching.ResolveByName(outcome.GetFallback(), file.NativeFileGuid, collector?.GetFields());
                mapper.FillFromSource(file, settings, collector, entityId);
                return settings;
            }
            return null;
        }
        if (kind == MappingKind.Ambiguous)
        {
            file.FileMappingState = FileMappingState.Unresolved;
            mapper.ResetFileProperties(file, collector, resetFlag);
            return null;
        }
        // Any kind other than Matched or Ambiguous is treated as a new file.
        file.FileMappingState = FileMappingState.New;
        mapper.ResetFileProperties(file, collector, resetFlag);
        return null;
    }
}
