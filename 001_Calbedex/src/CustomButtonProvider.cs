/*
 * Supplies a plugin custom button. GetButton describes the button, and BindButton builds view
 * settings from the coordinator and the given ids through LevelMapper, then opens and shows a
 * server session with them. IsAccessible checks the access cache for the coordinator's current
 * project and version.
 */
#region Namespaces

using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

#endregion

internal sealed class CustomButtonProvider : ICustomButtonProvider
{
    public void BindButton(UploadCoordinator coordinator, List<string> ids)
    {
        LevelMapper mapper = new LevelMapper(coordinator, ids);
        ViewSettings viewSettings = mapper.GetRevisionInfo();
        // The session is opened and then shown on the context obtained from the same coordinator.
        IServerSession session = coordinator.GetContext().OpenSession<ViewSettings>(viewSettings);
        coordinator.GetContext().ShowSession(session);
    }

    public PluginWeb_CustomButton GetButton()
    {
        PluginWeb_CustomButton button = new PluginWeb_CustomButton();
        button.Id = StringResolver.Resolve(539567806);
        button.Icon = StringResolver.Resolve(539567787);
        // default(ButtonPlacement) gives the placement its zero value.
        button.SortPriority = 1;
        button.Name = Localizer.Translate(StringResolver.Resolve(539567774));
        button.Placement = default(ButtonPlacement);
        return button;
    }

    public static bool IsAccessible(UploadCoordinator coordinator)
    {
        // Both ids come from the connection target, so access is looked up per project and version
        // pair.
        int projectId = coordinator.GetConnectionInfo().Target.ProjectId;
        int versionId = coordinator.GetConnectionInfo().Target.VersionId;
        return coordinator.GetUiState().GetAccessCache().Lookup(projectId, versionId).HasAccess();
    }
}
