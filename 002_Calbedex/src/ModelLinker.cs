using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ModelLinker
{
    private readonly IProjectRepository repository;
    private readonly CadProgram cadProgram;
    private int projectId;

    public ModelLinker(IProjectRepository repository, CadProgram cadProgram)
    {
        this.repository = repository;
        this.cadProgram = cadProgram;
    }

    public bool ProcessRequest(ExportRequest request)
    {
        this.projectId = request.tgg.tdu.tka;

        try
        {
            foreach (var calbedexRequiredData in request.tgi)
            {
                var revitEntities = new List<Options2>();
                revitEntities.AddRange(request.tgg.tdv.Where(x => x.GetNativeFileGuid() == calbedexRequiredData.Guid && x.GetBuildingModelId() == 0).ToList());
                revitEntities.AddRange(request.tgh.tnx.Where(x => x.tlo == calbedexRequiredData.Guid && x.GetBuildingModelId() == 0).ToList());

                if (!revitEntities.Any())
                {
                    Logger.Info("No elements with guid: {0} was found in this view", null);
                    // Continuing here moves on to the next required item when this one has no
                    // unprocessed entities.
                    continue;
                }

                if (!this.PostEntities(revitEntities, calbedexRequiredData.Guid, false))
                {
                    return false;
                }
            }
        }
        catch (Exception e)
        {
            Logger.Error("Error getting Synch Entites", e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// We Post entities to server.
    /// </summary>
    /// <param name="entities">List of entities to post.</param>
    /// <param name="guid">Guid.</param>
    /// <param name="isRetry">track any recursion.</param>
    /// <returns>True on a good POST.</returns>
    private bool PostEntities(List<Options2> entities, string guid, bool isRetry)
    {
        // The Select assigns each entity's built id to tfy as a side effect, and that value is
        // what RemoveCreatedEntities matches against on the first pass.
        var guids = entities.Select(x => x.tfy = ExternalIdBuilder.HashIfNeeded(x.GetNativeFileGuid(), guid, null)).ToList();

        var result = this.repository.CreateCadProgram(this.cadProgram, guids, guid, this.projectId, isRetry);
        RemoveCreatedEntities(ref entities, isRetry, result);

        // We have now removed any models that where created correctly on the server, based on ElementGuid
        if (!entities.Any())
        {
            Logger.Info("No new models to create", null);
            return true;
        }

        // We have now HOPEFULLY created the models necesarry on the server so try again
        var newModels = new List<AllocationConflictModel>();
        if (result.GetChildItems() != null)
        {
            newModels.AddRange(result.GetChildItems());
        }

        if (result.GetExtraItems() != null)
        {
            newModels.AddRange(result.GetExtraItems());
        }

        // Every entity still left needs exactly one new model from GetChildItems or GetExtraItems; any other count,
        // including zero, counts as failure.
        if (!newModels.Any() || newModels.Count != entities.Count)
        {
            Logger.Error("Failed to create the missing entities", null);
            return false;
        }

        // The method calls itself at most once, because the second call passes isRetry as true and
        // ends here.
        if (!isRetry)
        {
            return this.PostEntities(entities, guid, true);
        }

        Logger.Error("We cannot find the revitmodel in the model", null);
        return false;
    }

    private static void RemoveCreatedEntities(ref List<Options2> entities, bool isRetry, AllocationResultModel result)
    {
        if (!CollectionUtility.IsEmptyOrNull<ResultItem>(result.GetItemList()))
        {
            foreach (var sharedParameterModel in result.GetItemList())
            {
                // On a retry each returned item is matched to the first remaining entity in order,
                // not by its id, so results must come back in the same order as the entities that
                // are left.
                var revitEntity = isRetry
                    ? entities[0]
                    : entities.FirstOrDefault(x => x.tfy == sharedParameterModel?.GetText());

                // An unmatched result throws instead of returning false, so it reaches the catch
                // in ProcessRequest, which logs it and returns false.
                if (revitEntity == null)
                {
                    Logger.Error($"Failed to create model with guid: {sharedParameterModel.GetText()}", null);
                    throw new SyncException("Failed to create elements in revit");
                }

                revitEntity.tfy = sharedParameterModel.GetText();
                revitEntity.SetBuildingModelId(sharedParameterModel.GetNumber());
                // Removing from the caller's list leaves only uncreated entities, which is what
                // the count check and the retry work from.
                entities.Remove(revitEntity);
            }
        }
    }
}
