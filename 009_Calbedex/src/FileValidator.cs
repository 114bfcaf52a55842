using FluentValidation;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Validator for PluginWeb_File.
/// This is a default validator that makes it possible to upload files that has BoxData.FolderId set.
/// </summary>
internal sealed class FileValidator : AbstractValidator<PluginWeb_File>
{
    public FileValidator()
    {
        // BoxData must be set, and FolderId is checked only when BoxData is present, so a file whose
        // BoxData is null produces a validation failure.
        RuleFor(file => file.BoxData).NotNull();
        RuleFor(file => file.BoxData.FolderId).NotNull().When(file => file.BoxData != null);
    }
}
