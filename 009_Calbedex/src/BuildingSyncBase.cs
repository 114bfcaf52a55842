/*
 * Finds the one building the current upload targets through the project web service, validates it,
 * and writes its ids and name into the upload session. TrySyncBuilding drives the flow:
 * QueryBuilding looks up items for the current user, IsValidBuilding checks the result, and only a
 * valid building reaches SaveBuilding. A lookup that matches one item is used directly; several
 * matches trigger a second lookup that must also match exactly one. Every exception is reported as
 * a danger message, logged, and turned into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class BuildingSyncBase<T_Form> : IUserSessionProvider
{
    private readonly UploadPluginBase m_Context;
    private readonly UploadSession m_Form;

    private List<PluginConfig> m_RevitLevels_BeforeExport;
    public abstract RenderOptions GetRenderOptions();

    /// <summary>
    /// The file store's records are read once here, so the stored list reflects the store at
    /// construction, not at sync time.
    /// </summary>
    protected BuildingSyncBase(UploadPluginBase context, UploadSession form)
    {
        m_Context = context;
        m_Form = form;
        m_RevitLevels_BeforeExport = m_Context.FileStore().GetRecords();
    }

    /// <summary>
    /// The snapshot takes the base id as its first stamp and the building id as its second, both
    /// cast to long, with count zero and an empty label.
    /// </summary>
    public void SaveBuilding(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building b)
    {
        var mapping = new ConfigSnapshot() { FirstStamp = (long)b.BuildingBaseId, SecondStamp = (long)b.BuildingId };
        mapping.SetCount(0L);
        mapping.SetLabel(string.Empty);
        m_Form.Initialize(mapping, b.Name);
    }

    /// <summary>
    /// Returns true only for a building that was found and passed validation; no match, a failed
    /// check and a thrown error all give false, so callers cannot tell them apart.
    /// </summary>
    public bool TrySyncBuilding()
    {
        try
        {
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building = QueryBuilding();

            if (building == null)
                return false;

            var isBuildingFull = IsValidBuilding(building);

            if (isBuildingFull)
            {
                SaveBuilding(building);
            }

            return isBuildingFull;
        }
        catch (XmlApiClientBase.ValidationException2 ex)
        {
            m_Context.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error(StringTable.Get(1874070159), ex);
            return false;
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            m_Context.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error(StringTable.Get(1874070090), ex);
            return false;
        }
        catch (XmlApiClientBase.CancelError ex)
        {
            m_Context.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error(StringTable.Get(1874070026), ex);
            return false;
        }
        catch (System.Exception ex)
        {
            m_Context.MessageRouter().ReportWithKind(MessageNotifier.MessageKind.danger);
            FileLogger.Error(StringTable.Get(1874069961), ex);
            return false;
        }
    }

    private Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building QueryBuilding()
    {
        IProjectApiService webServiceConsumerPortal = m_Context.GetSession().GetToolbar().GetDocument();

        UploadItem userInfo = m_Context.GetItemState();
        // A missing item state falls back to user id 0 instead of throwing.
        long userId = userInfo == null ? 0L : userInfo.FileSize;

        FileLogger.Debug(StringTable.Get(1874069890) + m_Context.GetItemState()?.FileName + StringTable.Get(1874128287), null);

        var projects = m_Context.FileStore().GetRecords();
        // Null when the store holds no records; it is read only by the second lookup.
        string projectId = projects.FirstOrDefault()?.Guid;

        List<ExportOptions4> projectBuildings = webServiceConsumerPortal.GetItemsForProject(userId);

        if (projectBuildings == null || projectBuildings.Count <= 0)
            return null;

        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building;
        // Example: three items from the first lookup lead to the name lookup; if that returns zero
        // or two items, building stays null and the sync reports false.
        if (projectBuildings.Count == 1)
        {
            building = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building.From(projectBuildings[0]);
        }
        else
        {
            List<ExportOptions4> webServiceBuildings = webServiceConsumerPortal.GetModelFilesByName(userId, projectId);
            building = webServiceBuildings.Count == 1
                ? Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building.From(webServiceBuildings.First())
                : null;
        }

        return building;
    }

    /// <summary>
    /// Public, so a building can be validated with the Primary dialog option without querying or
    /// saving it.
    /// </summary>
    public bool IsValidBuilding(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Building building)
    {
        var interactionWithBuilding = new BuildingValidator();
        return interactionWithBuilding.ValidateAndReport(building, DialogOptions.Primary).IsValid;
    }
}
