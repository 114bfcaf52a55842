using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class PluginWebFileValidator2 : AbstractValidator<PluginWeb_File>
{
    public PluginWebFileValidator2()
    {
        
        // BoxData and the folder id inside it are checked.
        RuleFor(x => x.BoxData).NotNull();
        RuleFor(x => x.BoxData.FolderId).NotNull().When(x => x.BoxData != null);
    }
}
