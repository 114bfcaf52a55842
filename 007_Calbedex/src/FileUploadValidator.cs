#nullable enable
using FluentValidation;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>File validator class that uses "fluent" style validation methods.</summary>
internal sealed class FileUploadValidator : AbstractValidator<PluginWeb_File>
{
    ///<summary>Constructor that sets up the validation parameters.</summary>
    public FileUploadValidator()
    {
        // NotEmpty fails on null, on an empty string and on whitespace only.
        RuleFor(f => f.FileName).NotEmpty();
        // Only the folder id is checked; a null BoxData makes this rule fail when it runs.
        RuleFor(f => f.BoxData.FolderId).NotNull();
    }
}
