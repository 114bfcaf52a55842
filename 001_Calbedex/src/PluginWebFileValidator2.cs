using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class PluginWebFileValidator2 : AbstractValidator<PluginWeb_File>
{
    public PluginWebFileValidator2()
    {
        
        // Only the folder id inside BoxData is checked.
        RuleFor(x => x.BoxData.FolderId).NotNull();
    }
}
