/*
 * Maps CADModulesEnum commands to PluginFeature values, one case each for Comments, Upload,
 * ClashDetection, ModelSelection and ModelValidation.
 */
using CollabCommand = Calbedex.Plugins.Core.RPC.CADModulesEnum;
using CollabFeature = PluginFeature;

internal static class TabExtensions
{
    internal static CollabFeature ToTab(this CollabCommand command)
    {
        switch (command)
        {
            case CollabCommand.Comments:
                {
                    return CollabFeature.Comments;
                }
            case CollabCommand.Upload:
                {
                    return CollabFeature.Upload;
                }
            case CollabCommand.ClashDetection:
                {
                    return CollabFeature.ClashDetection;
                }
            case CollabCommand.ModelSelection:
                {
                    return CollabFeature.ModelSelection;
                }
            case CollabCommand.ModelValidation:
                {
                    return CollabFeature.ModelValidation;
                }
            // Any other command value maps to Unknown, so a command that needs a real feature must
            // have its own case above.
            default:
                return CollabFeature.Unknown;
        }
    }
}
