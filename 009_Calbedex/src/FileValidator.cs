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
        // Only FolderId is checked, so a file whose BoxData is null fails when this rule reads the
        // property instead of producing a validation failure.
        RuleFor(file => file.BoxData.FolderId).NotNull();
    }
}
