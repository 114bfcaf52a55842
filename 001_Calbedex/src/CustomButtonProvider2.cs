/*
 * Supplies a project-list button and its click action, which asks the upload service for settings
 * and opens a server session for them.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class CustomButtonProvider2 : ICustomButtonProvider
{
    /// <summary>
    /// The arguments list is not read; only the coordinator drives the action.
    /// </summary>
    public void BindButton(UploadCoordinator coordinator, List<string> arguments)
    {
        DisciplineUploadService service = new DisciplineUploadService(coordinator);
        ViewSettings settings = service.GetRevisionInfo();
        // The session is created from the coordinator's context and then opened on that same
        // context.
        IServerSession session = coordinator.GetContext().CreateSession<ViewSettings>(settings);
        coordinator.GetContext().OpenSession(session);
    }

    public PluginWeb_CustomButton GetButton()
    {
        PluginWeb_CustomButton custombutton = new PluginWeb_CustomButton();
        custombutton.Id = "linkedModels";
        // The button has an empty icon and a localized name, and sorts with priority 3.
        custombutton.Icon = "";
        custombutton.Name = Localizer.Translate("linkedModels");
        custombutton.Placement = ButtonPlacement.ProjectList;
        custombutton.SortPriority = 3;
        return custombutton;
    }
}
