/*
 * Describes a custom button and, when it is bound, passes the selected ids to
 * UploadCoordinator.UploadSelected.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class UploadButtonProvider : ICustomButtonProvider
{
    public void BindButton(UploadCoordinator coordinator, List<string> selectedIds)
    {
        coordinator.UploadSelected(selectedIds);
    }

    /// <summary>
    /// The id, icon and label are resolved on each call, and the label is passed through Localizer.
    /// </summary>
    public PluginWeb_CustomButton GetButton()
    {
        return new PluginWeb_CustomButton
        {
            Id = StringResolver.Resolve(539567919),
            Icon = StringResolver.Resolve(539568610),
            SortPriority = 10,
            Name = Localizer.Translate(StringResolver.Resolve(539567896)),
            Placement = default(ButtonPlacement)
        };
    }
}
